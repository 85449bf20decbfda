/*
 * Holds a level's alternative spawn layouts and a baked grid of walkable heights used to pick
 * navigation points. SpawnSet selects one serialized layout and copies its player spawn, AI
 * spawns, camera zones and camera planes into the level's current state. BuildNavGrid raycasts a
 * collider made from the navmesh at regular XZ points, keeps the cells that can path to the first
 * set's player spawn, and crops the grid to them. Only heights and bounds are serialized, so Awake
 * calls InitNavGrid to rebuild the grid size and origin. The query methods walk this grid and skip
 * cells holding float.MaxValue.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class SpawnSet
{
    public Transform PlayerSpawn;
    public Transform[] AISpawns;
    public CameraZone[] CameraZones;
    public CameraPlane[] CameraPlanes;
}

[ExecuteInEditMode]
public class Level : MonoBehaviour
{
    private Transform m_playerSpawn;
    private Transform[] m_aiSpawns;
    private CameraZone[] m_cameraZones;
    private CameraPlane[] m_cameraPlanes;

    [SerializeField] private LevelSettings m_levelSettings;
    [SerializeField] private CameraDefinition m_defaultCameraPrefab;
    [SerializeField] private Transform m_sunTransform;
    [SerializeField] private SpawnSet[] m_spawnSets;

    [SerializeField] private GameObject m_navigationBake;
    /// <summary>
    /// Row-major heights indexed as z * m_navGridSizeX + x; float.MaxValue marks a cell with no
    /// reachable surface.
    /// </summary>
    [SerializeField, HideInInspector] private float[] m_navGrid;
    [SerializeField, HideInInspector] private Bounds m_navGridBounds;
    [SerializeField] private bool m_debugNavGrid;

    [SerializeField] private float m_navGridSpacing = 2.0f;
    private int m_navGridSizeX;
    private int m_navGridSizeZ;
    private float m_navGridStartX;
    private float m_navGridStartZ;
    /// <summary>
    /// Shared result list returned by both queries; each query clears it first, so a caller must
    /// copy the points before issuing another query.
    /// </summary>
    private List<Vector3> m_navPointsQuery = new List<Vector3>();

    /// <summary>
    /// Resolves to the level the LevelManager reports as current, so it is null without a
    /// LevelManager even when a Level exists.
    /// </summary>
    static public Level Instance { get { return (LevelManager.Instance != null)? LevelManager.Instance.CurrentLevel: null; } }
    public LevelSettings LevelSettings { get { return m_levelSettings; } }
    public CameraDefinition DefaultCameraPrefab { get { return m_defaultCameraPrefab; } }
    public Transform SunTransform { get { return m_sunTransform; } }
    public Transform PlayerSpawn { get { return m_playerSpawn; } }
    public float NavGridSpacing { get { return m_navGridSpacing; } }
    public GameObject NavigationBake { get { return m_navigationBake; } }

    public SpawnSet[] SpawnSets { get { return m_spawnSets; } }
    public int SpawnSetCount { get { return (m_spawnSets != null)? m_spawnSets.Length: 0; } }
    /// <summary>
    /// Write-only index into m_spawnSets; it must lie within 0 to SpawnSetCount - 1.
    /// </summary>
    public int SpawnSet { set { SpawnSet set = m_spawnSets[value]; m_playerSpawn = set.PlayerSpawn; m_aiSpawns = set.AISpawns; m_cameraZones = set.CameraZones; m_cameraPlanes = set.CameraPlanes; } }

    private void Awake ()
    {
        if (m_navGrid == null)
            Debug.LogWarning("Level - nav grid needs to be built", this);

        // Sizes and origin are not serialized, so they are rebuilt from the saved bounds before
        // any query or gizmo uses them.
        InitNavGrid();

        // With a LevelManager present, it decides the spawn set; otherwise a random set is chosen,
        // for example Range(0, 3) yields 0, 1 or 2.
        if (LevelManager.Instance != null)
        {
            LevelManager.Instance.OnLevelLoaded(this);
        }
        else if (SpawnSetCount > 0)
        {
            SpawnSet = UnityEngine.Random.Range(0, SpawnSetCount);
        }
    }

    private void Start ()
    {

    }

    private void OnDrawGizmosSelected ()
    {
        if (m_debugNavGrid && m_navGrid != null)
        {
            Gizmos.matrix = Matrix4x4.identity;
            Gizmos.color = Color.yellow;

            for (int z = 0; z < m_navGridSizeZ; ++z)
            {
                float worldZ = m_navGridStartZ + z * m_navGridSpacing;

                for (int x = 0; x < m_navGridSizeX; ++x)
                {
                    float worldX = m_navGridStartX + x * m_navGridSpacing;
                    int index = z * m_navGridSizeX + x;

                    Vector3 p = new Vector3(worldX, m_navGrid[index], worldZ);
                    if (p.y < float.MaxValue)
                    {
                        Gizmos.color = Color.yellow;
                    }
                    else
                    {
                        // Empty cells hold float.MaxValue, so they are drawn in red at the bottom
                        // of the grid bounds instead.
                        Gizmos.color = Color.red;
                        p.y = m_navGridBounds.min.y;
                    }

                    Gizmos.DrawCube(p, Vector3.one * 0.1f);
                }
            }
        }
    }

    public Transform GetAISpawner (int a_index)
    {
        return m_aiSpawns[a_index];
    }

    public bool IsCameraZoneActive (CameraZone a_cameraZone)
    {
        // Returns false until a spawn set has been applied, because these arrays start null.
        return m_cameraZones != null && m_cameraZones.Contains(a_cameraZone);
    }

    public bool IsCameraPlaneActive (CameraPlane a_cameraPlane)
    {
        return m_cameraPlanes != null && m_cameraPlanes.Contains(a_cameraPlane);
    }

    public List<Vector3> GetAllNavPoints ()
    {
        m_navPointsQuery.Clear();

        if (m_navGrid != null)
        {
            for (int z = 0; z < m_navGridSizeZ; ++z)
            {
                float worldZ = m_navGridStartZ + z * m_navGridSpacing;

                for (int x = 0; x < m_navGridSizeX; ++x)
                {
                    float worldX = m_navGridStartX + x * m_navGridSpacing;
                    int index = z * m_navGridSizeX + x;

                    Vector3 p = new Vector3(worldX, m_navGrid[index], worldZ);
                    if (p.y < float.MaxValue)
                        m_navPointsQuery.Add(p);
                }
            }
        }

        return m_navPointsQuery;
    }

    public List<Vector3> GetNavPointsInRange (Vector3 a_origin, Vector2 a_range)
    {
        m_navPointsQuery.Clear();

        if (m_navGrid != null)
        {
            float boundsStartX = m_navGridStartX;
            float boundsEndX = m_navGridStartX + m_navGridSizeX * m_navGridSpacing;
            float boundsStartZ = m_navGridStartZ;
            float boundsEndZ = m_navGridStartZ + m_navGridSizeZ * m_navGridSpacing;

            // The search square is converted to cell indices. For example, with a start of 0, 10
            // cells at spacing 2, origin x 7 and max range 3, InverseLerp gives 0.2 and 0.5. That
            // yields cells 2 to 5, at world x 4 to 10.
            int startX = Mathf.CeilToInt(Mathf.InverseLerp(boundsStartX, boundsEndX, a_origin.x - a_range.y) * m_navGridSizeX);
            int endX = Mathf.FloorToInt(Mathf.InverseLerp(boundsStartX, boundsEndX, a_origin.x + a_range.y) * m_navGridSizeX);
            int startZ = Mathf.CeilToInt(Mathf.InverseLerp(boundsStartZ, boundsEndZ, a_origin.z - a_range.y) * m_navGridSizeZ);
            int endZ = Mathf.FloorToInt(Mathf.InverseLerp(boundsStartZ, boundsEndZ, a_origin.z + a_range.y) * m_navGridSizeZ);

            // InverseLerp clamps to 0..1, so the end index can equal the grid size; the extra
            // bound stops the loop at the last cell.
            for (int z = startZ; z <= endZ && z < m_navGridSizeZ; ++z)
            {
                float worldZ = m_navGridStartZ + z * m_navGridSpacing;

                for (int x = startX; x <= endX && x < m_navGridSizeX; ++x)
                {
                    float worldX = m_navGridStartX + x * m_navGridSpacing;
                    int index = z * m_navGridSizeX + x;

                    Vector3 p = new Vector3(worldX, m_navGrid[index], worldZ);
                    if (p.y < float.MaxValue)
                    {
                        float dist = Vector3.Distance(p, a_origin);
                        // a_range.x is the minimum and a_range.y the maximum distance, measured in
                        // 3D from a_origin so height differences count; the index square above
                        // uses only the maximum.
                        if (dist >= a_range.x && dist <= a_range.y)
                            m_navPointsQuery.Add(p);
                    }
                }
            }
        }

        return m_navPointsQuery;
    }

    public bool HasNavGrid ()
    {
        return !(m_navGrid == null);
    }

    public void BuildNavGrid ()
    {
        // Cells are kept only if they connect to the first spawn set's player spawn, so without
        // one there is nothing to test against.
        if (m_spawnSets == null || m_spawnSets.Length == 0 ||
            m_spawnSets[0].PlayerSpawn == null)
            return;

        // Construct a physical representation of the baked navmesh, so we can raycast it:

        // Get the mesh of the navmesh data.
        NavMeshTriangulation triangulatedNavMesh = NavMesh.CalculateTriangulation ();

        // Create a new Mesh, and initialize it with the data from the navmesh.
        Mesh mesh = new Mesh();
        mesh.vertices = triangulatedNavMesh.vertices;
        mesh.triangles = triangulatedNavMesh.indices;

        // Assign the mesh to a collider
        MeshCollider mc = GetComponent<MeshCollider>();
        if (mc == null)
            mc = gameObject.AddComponent<MeshCollider>();
        mc.sharedMesh = mesh;
        // These collider bounds set the search area that InitNavGrid turns into cells below.
        m_navGridBounds = mc.bounds;

        // Build the world grid
        InitNavGrid();

        // Rays start half a unit above the top of the navmesh and reach one unit past its height
        // span. For example, heights from 0 to 10 give a start at 10.5 and a length of 11, ending
        // at -0.5.
        float gridHeight = m_navGridBounds.max.y + 0.5f;
        float gridDist = m_navGridBounds.max.y - m_navGridBounds.min.y + 1.0f;

        m_navGrid = new float[m_navGridSizeX * m_navGridSizeZ];
        NavMeshPath path = new NavMeshPath();

        int navGridMinX = int.MaxValue;
        int navGridMaxX = int.MinValue;
        int navGridMinZ = int.MaxValue;
        int navGridMaxZ = int.MinValue;
        float navGridMinY = float.MaxValue;
        float navGridMaxY = float.MinValue;

        for (int z = 0; z < m_navGridSizeZ; ++z)
        {
            float worldZ = m_navGridStartZ + z * m_navGridSpacing;

            for (int x = 0; x < m_navGridSizeX; ++x)
            {
                float worldX = m_navGridStartX + x * m_navGridSpacing;
                Ray ray = new Ray(new Vector3(worldX, gridHeight, worldZ), Vector3.down);
                RaycastHit raycastHit;
                float gridY = float.MaxValue;

                if (mc.Raycast(ray, out raycastHit, gridDist))
                {
                    // A hit counts only if a complete path leads from it to the player spawn,
                    // which drops navmesh areas that cannot reach it.
                    if (NavMesh.CalculatePath(raycastHit.point, m_spawnSets[0].PlayerSpawn.position, NavMesh.AllAreas, path) && path.status == NavMeshPathStatus.PathComplete)
                    {
                        gridY = raycastHit.point.y;

                        // The index and height extent of the kept cells defines the cropped grid
                        // below.
                        navGridMinX = Mathf.Min(navGridMinX, x);
                        navGridMaxX = Mathf.Max(navGridMaxX, x);
                        navGridMinZ = Mathf.Min(navGridMinZ, z);
                        navGridMaxZ = Mathf.Max(navGridMaxZ, z);
                        navGridMinY = Mathf.Min(navGridMinY, gridY);
                        navGridMaxY = Mathf.Max(navGridMaxY, gridY);
                    }
                }

                int gridIndex = z * m_navGridSizeX + x;
                m_navGrid[gridIndex] = gridY;
            }
        }

        int outputGridSizeX = navGridMaxX - navGridMinX + 1;
        int outputGridSizeZ = navGridMaxZ - navGridMinZ + 1;

        float[] outputNavGrid = new float [outputGridSizeX * outputGridSizeZ];
        int outputNavGridIndex = 0;

        for (int z = navGridMinZ; z <= navGridMaxZ; ++z)
        {
            for (int x = navGridMinX; x <= navGridMaxX; ++x)
            {
                outputNavGrid[outputNavGridIndex++] = m_navGrid[z * m_navGridSizeX + x];
            }
        }

        // The cropped bounds run from the first kept cell to one spacing past the last, so
        // InitNavGrid later recovers the same cell count and a start equal to the bounds minimum.
        // For example, kept cells 3 to 7 at spacing 2 give a width of 10 and 5 cells.
        Vector3 outputNavGridStart = new Vector3 (m_navGridStartX + navGridMinX * m_navGridSpacing, navGridMinY, m_navGridStartZ + navGridMinZ * m_navGridSpacing);
        Vector3 outputNavGridEnd = new Vector3 (m_navGridStartX + (navGridMaxX + 1) * m_navGridSpacing, navGridMaxY, m_navGridStartZ + (navGridMaxZ + 1) * m_navGridSpacing);
        Vector3 outputNavGridCenter = (outputNavGridStart + outputNavGridEnd) * 0.5f;
        Vector3 outputNavGridSize = outputNavGridEnd - outputNavGridStart;

        Bounds outputNavGridBounds = new Bounds (outputNavGridCenter, outputNavGridSize);

        m_navGrid = outputNavGrid;
        m_navGridBounds = outputNavGridBounds;
        m_navGridSizeX = outputGridSizeX;
        m_navGridSizeZ = outputGridSizeZ;
        m_navGridStartX = outputNavGridStart.x;
        m_navGridStartZ = outputNavGridStart.z;

        // Tidy up
        DestroyImmediate(mesh);
        // The collider is removed as well, leaving only the serialized grid and bounds from this
        // build.
        DestroyImmediate(mc);
    }

    private void InitNavGrid ()
    {
        Vector3 min = m_navGridBounds.min;
        Vector3 max = m_navGridBounds.max;

        // The floor drops partial cells, so the grid can be narrower than the bounds.
        m_navGridSizeX = Mathf.FloorToInt((max.x - min.x) / m_navGridSpacing);
        m_navGridSizeZ = Mathf.FloorToInt((max.z - min.z) / m_navGridSpacing);

        float halfSizeX = m_navGridSizeX * 0.5f;
        float halfSizeZ = m_navGridSizeZ * 0.5f;

        // Centres the whole cells within the bounds; e.g. width 9 with spacing 2 gives 4 cells
        // starting 0.5 inside min.x.
        m_navGridStartX = min.x + (max.x - min.x) * 0.5f - halfSizeX * m_navGridSpacing;
        m_navGridStartZ = min.z + (max.z - min.z) * 0.5f - halfSizeZ * m_navGridSpacing;
    }
}
