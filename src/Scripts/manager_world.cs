/*
 * Builds scrolling terrain from five tiles laid end to end along z, each carrying a generated mesh
 * whose heights come from Perlin noise shaped by landHeight. FixedUpdate moves every tile toward
 * -z by Speed. When one falls behind -tileSize it jumps to the far end and its mesh is rebuilt at
 * the new world offset, so the land seems endless. InitWorld only sets the targets htNew and
 * landScNew; rebuilt tiles blend toward them row by row, and the root rises or falls smoothly with
 * the height scale.
 */
using UnityEngine;

public class manager_world : MonoBehaviour {
	public float tileSize;
	public float Speed;
	public Vector3 posLast;
	public Vector3 tileOffset;
	public Vector3 worldPos;
	public int GridSize;
	float vertHeight;

	public Material matWater;
	public Material matLand;

	float ht;//Mountain height scale
	public float htNew = 0;//Mountain height scale
	float htDelta;

	Vector2 landSc;
	public Vector2 landScNew;
	float landScDelta;

	public float landMax;//Mountain height
	public float seaLevel;//Sea level

	public AnimationCurve landHeight;
	public AnimationCurve landFarm;
	public AnimationCurve landHills;
	public AnimationCurve landMountain;

	public Transform root;
	Vector3 rootVx; 
	//Tiles
	public GameObject[] tile;
	public GameObject[] land;//Land tile

	public GameObject gobTile;

	void Start () {
		Init();
	}

	void FixedUpdate() {
		// Root y eases toward ht * 0.8 * landMax with a two second smooth time.
		root.position = Vector3.SmoothDamp (root.position, new Vector3 (0, ht * (landMax * 0.8f), 0), ref rootVx, 2);
		MoveTiles (new Vector3 (0, 0, Speed));
	}

	public void Init() {
		tile = new GameObject[5];
		land = new GameObject[tile.Length];

		landSc = landScNew;
		ht = htNew;

		for (int i = 0; i < tile.Length; i++) {
			// With GridSize 10 and landMax 4 a tile is 40 long, and tiles sit at z 20, 60, 100 and
			// so on.
			tileSize = GridSize * landMax;
			tile[i] = Instantiate (gobTile);
			tile[i].transform.position = new Vector3 (tileSize * -4, -landMax * 1.5f, tileSize * 0.5f + i * tileSize);
			posLast = tile [i].transform.position;

			//Generate Land objects
			InitLand (i, tile [i].transform);
		}

		// Shifts tiles 20 on x and 20 on z; only the z part is added to worldPos.
		MoveTiles (new Vector3 (20, 0, 20));
	}

	public void InitLand(int id, Transform tl) {
		// The mesh object is created once per slot and reused on later rebuilds.
		if (land [id] == null) {
			GameObject g = new GameObject ();
			g.name = "land";
			g.AddComponent<MeshFilter> ();
			g.AddComponent<MeshRenderer> ();
			g.transform.position = tl.position;
			g.transform.parent = tl;
			land [id] = g;
			land [id].GetComponent<Renderer> ().material = matLand;
		}
		Mesh me = land [id].GetComponent<MeshFilter> ().mesh;
		me.Clear();

		//Modify surface
		me.vertices = new Vector3[GridSize * 8 * GridSize * 6];
		me.triangles = new int[GridSize * 8 * GridSize * 6];
		me.uv = new Vector2[me.vertices.Length];
		me.colors = new Color[me.vertices.Length];

		Vector3[] v = new Vector3[me.vertices.Length];
		int[] t = new int[me.triangles.Length];
		Vector2[] u = new Vector2[v.Length];
		Color[] c = new Color[v.Length];

		// A changed target restarts the blend from the first row.
		if (landSc != landScNew) {
			landScDelta = 0;
		}
		if (ht != htNew) {
			htDelta = 0;
		}

		int q = 0;
		for (int i = 0; i < GridSize; i++) {
			for (int j = 0; j < GridSize * 8; j++) {

				v [q] = GetPosPerlin (j + 0, 0, i + 0, 0, tl.position);
				v [q + 1] = GetPosPerlin (j + 0, 0, i + 0, 1, tl.position);
				v [q + 2] = GetPosPerlin (j + 0, 1, i + 0, 1, tl.position);

				v [q + 3] = GetPosPerlin (j + 0, 0, i + 0, 0, tl.position);
				v [q + 4] = GetPosPerlin (j + 0, 1, i + 0, 1, tl.position);
				v [q + 5] = GetPosPerlin (j + 0, 1, i + 0, 0, tl.position);

				t [q] = q;
				t [q + 1] = q + 1;
				t [q + 2] = q + 2;
				t [q + 3] = q + 3;
				t [q + 4] = q + 4;
				t [q + 5] = q + 5;

				u [q + 0] = new Vector2 (0, 0);
				u [q + 1] = new Vector2 (0, 1);
				u [q + 2] = new Vector2 (1, 1);

				u [q + 3] = new Vector2 (0, 0);
				u [q + 4] = new Vector2 (1, 1);
				u [q + 5] = new Vector2 (1, 0);


				q += 6;

			}


			// Each row adds 1.01 / GridSize, so with GridSize 10 the delta reaches 1.01 after ten
			// rows and the current value snaps to the target.
			landScDelta += 1.01f / GridSize;
			if (landScDelta >= 1) {
				landSc = landScNew;
			}
			htDelta += 1.01f / GridSize;
			if (htDelta >= 1) {
				ht = htNew;
			}
		}

		me.vertices = v;
		me.triangles = t;
		me.uv = u;
		me.colors = c;

		// Because no vertices are shared, each triangle gets its own flat normal.
		me.RecalculateNormals ();
		me.RecalculateBounds ();

	}

	public void InitWorld(int stage, int subStage) {

		// Only stages below 100 set targets, which take effect as tiles are rebuilt.
		if (stage < 100) {
			//Normal
			if (subStage == 0) {
				htNew = 0;
				landScNew = new Vector2 (0.005f, 0.006f);
			} else if (subStage == 1) {
				htNew = 1;
				landScNew = new Vector2 (0.005f, 0.005f);
			} else if (subStage == 2) {
				htNew = 1.6f;
				landScNew = new Vector2 (0.003f, 0.006f);

				htNew = 4;
				landScNew = new Vector2 (0.0045f, 0.003f);
			} else if (subStage >= 3) {
				htNew = 4;
				landScNew = new Vector2 (0.0045f, 0.003f);
			}
		}

	}


	public Vector3 GetPosPerlin(float xx, float x, float zz, float z, Vector3 tpos) {
		// xx and zz pick the cell; x and z pick its corner, each 0 or 1.
		Vector3 o = new Vector3 (xx + x, 0, zz + z) * landMax;

		Vector2 landScT = Vector2.zero;

		// Vector2.Lerp clamps t, so only corners in row 0 with z 0 sample with landSc; every other
		// vertex uses landScNew.
		if (zz == 0 && z == 0) {
			landScT = Vector2.Lerp (landSc, landScNew, (1f/GridSize) * z);
		} else {
			landScT = Vector2.Lerp (landSc, landScNew, 1f + (1f/GridSize) * z);
		}

		// Sampling at tile position plus worldPos keeps neighbouring tiles continuous.
		vertHeight = Mathf.PerlinNoise (((xx + x) * landMax + worldPos.x + tpos.x) * landScT.x, ((zz + z) * landMax + worldPos.z + tpos.z) * landScT.y);
		o.y = landHeight.Evaluate(vertHeight) * landMax;
		float h = Mathf.Lerp (ht, htNew, htDelta + (1f/GridSize) * z);
		// Height is scaled by h + 1, so h 0 leaves the curve height unchanged and h 4 multiplies
		// it by five.
		o = new Vector3 (o.x, o.y * (h + 1), o.z);
		return o;
	}


	//TILES
	//Move land and water
	public void MoveTiles (Vector3 tMove) {
		posLast = new Vector3 (0, 0, 0);
		// worldPos accumulates distance travelled and offsets the noise sampling.
		worldPos += new Vector3 (0, 0, tMove.z);

		int wrapped = -1;
		for (int i = 0; i < tile.Length; i++) {
			Vector3 tPos = tile [i].transform.position - tMove;
			tile [i].transform.position = tPos;

			if (tPos.z < -tileSize) {
				// Adds five tile lengths, putting the tile behind the last one.
				tile [i].transform.position += new Vector3 (0, 0, tileSize * tile.Length);
				wrapped = i;
			}

		}

		if (wrapped > -1) {
			// Only the last wrapped index is rebuilt in one call.
			InitLand (wrapped, tile [wrapped].transform);
		}
	}
}
