/*
 * Drives one laser emitter that sits in a drag-and-drop slot and draws its beam with a
 * LineRenderer. Each frame, Update reads the parent slot's row type to set the grid, inventory and
 * shop flags, and the beam is traced only while the laser is on the grid. A recompute clears
 * first: hit mirrors and stars get stop notifications and the line is emptied. Then
 * Laser.StartCalculateNewReflect builds the new path, the line is filled, and the new hits get
 * start notifications. Picking up clears the beam and raises RemoveData. Dropping recomputes,
 * raises SaveData and, after a delay, raises the static OnDropDownLaser, which makes every laser
 * recompute.
 */
using Scrpts.UI;
using Scrpts.UI.Drag___Drop_System;
using UnityEngine;

public class LaserSystem : MonoBehaviour
{
    /// <summary>
    /// LaserRenderer invokes these instance delegates, and Awake chains this object's handlers onto
    /// them.
    /// </summary>
    public System.Action OnPickUp;
    public System.Action OnDropDown;
    public System.Action<Vector2> UpdatePosition;
    public System.Action UpdateLaser;

    // Action Event Part to save and remove data

    public static event System.Action<Vector2Int, Vector3, Vector3, Color, int, int, bool, bool, bool, bool> SaveData;
    /// <summary>
    /// RemoveData carries the key from the last save plus the three location flags. SaveData, just
    /// above, carries in order: the key, the parent's world position, the parent's Euler rotation,
    /// the line color, reward, price, the editable flag and the three location flags.
    /// </summary>
    public static event System.Action<Vector2Int, bool, bool, bool> RemoveData;
    public static event System.Action<ObjectUIExtension> OnPickUpLaser;
    /// <summary>
    /// Raised after a dropped laser's delay. Every laser subscribes its recompute, so one drop
    /// redraws all lasers.
    /// </summary>
    public static event System.Action OnDropDownLaser;

    public static void OnDropDownLaser_Invoke()
    {
        OnDropDownLaser?.Invoke();
    }

    [SerializeField] private Vector3 StartPosition;
    [SerializeField] private float DegresDirection;

    private LineRenderer lineRenderer;

    [SerializeField] private float laserDistance;

    public bool IsOnGrid;
    public bool IsOnInventory;
    public bool IsOnShop;
    public int PointsReward;
    public int PointsPriceValue;
    [SerializeField] Vector2Int LastPosition;
    [SerializeField] Laser.ReflectData _reflectData;
    private void Awake()
    {
        InitializeProperties();

        UpdateLaser += UpdateLaserProcess;
        UpdatePosition += OnUpdatePosition;

        // Adding UpdateLaser adds its current invocation list, which is UpdateLaserProcess from
        // the line above. If this came before that line, nothing would be added, and mirror or
        // star drops would not redraw this laser.
        MirrorSystem.OnDropDownMirror += UpdateLaser;
        StarSystem.OnDropDownStar += UpdateLaser;


        OnDropDownLaser += UpdateLaser; 
        // On pick-up, PickUpHandler runs, then RemoveLaserPoints, then RemoveLaserData. On drop,
        // DropDownHandler runs (it only starts a coroutine), then the recompute, then
        // SaveLaserData, each in subscription order.
        OnPickUp += PickUpHandler;
        OnPickUp += RemoveLaserPoints;

        OnDropDown += DropDownHandler;
        OnDropDown += UpdateLaser;
        OnPickUp += RemoveLaserData;
        OnDropDown += SaveLaserData;

    }

    private void OnDestroy()
    {
        OnPickUp -= RemoveLaserData;
        OnDropDown -= SaveLaserData;

        OnDropDown -= UpdateLaser;
        OnDropDown -= DropDownHandler;

        OnPickUp -= RemoveLaserPoints;
        OnPickUp -= PickUpHandler;

        OnDropDownLaser -= UpdateLaser;

        StarSystem.OnDropDownStar -= UpdateLaser;
        MirrorSystem.OnDropDownMirror -= UpdateLaser;

        UpdatePosition -= OnUpdatePosition;
        // UpdateLaser is cleared last because the removals above use its current value to find
        // UpdateLaserProcess in the other delegates' lists.
        UpdateLaser -= UpdateLaserProcess;

    }
    private void Start()
    {
        IsOnGrid = false;
    }
    private void Update()
    {
        // Each flag is true only when the parent has an ObjectUIExtension whose ActuallyRowType
        // matches, so at most one flag is true. All three assume the laser has a parent.
        IsOnGrid = transform.parent.TryGetComponent(out ObjectUIExtension objectUIExtension) && objectUIExtension.ActuallyRowType == Type.GameGrid;
        IsOnInventory = transform.parent.TryGetComponent(out ObjectUIExtension objectUIExtension1) && objectUIExtension1.ActuallyRowType == Type.Backpack;
        IsOnShop = transform.parent.TryGetComponent(out ObjectUIExtension objectUIExtension2) && objectUIExtension2.ActuallyRowType == Type.Shop;
    }

    private void InitializeProperties()
    {
        lineRenderer = GetComponent<LineRenderer>();

        // The emitter takes its parent's rotation and aims along the z angle: 0 points along +x
        // and 90 along +y.
        transform.rotation = transform.parent.rotation;
        DegresDirection = transform.rotation.eulerAngles.z;
        StartPosition = transform.position;
    }

    void OnUpdatePosition(Vector2 position)
    {
        // Only x and y are given, so z becomes 0 for both the transform and the beam start.
        transform.position = position;
        StartPosition = position;

        transform.rotation = transform.parent.rotation;
        DegresDirection = transform.rotation.eulerAngles.z;
    }

    private void UpdateLaserProcess()
    {
        // First: Remove or update the types of Gameobjects in the scene that were affected by the laser

        RemoveLaserPoints();


        // Clearing runs before this check, so a laser moved off the grid still sends stop
        // notifications and leaves no line drawn.
        if (!IsOnGrid)
        {
            return;
        }

        // After remove old lasers points and old data,
        // Second: Calculate the new lasers points and new data recalculating for each point
        float degrees = DegresDirection;

        // Example: DegresDirection 135 gives (cos 135°, sin 135°) ≈ (-0.707, 0.707), pointing up
        // and to the left.
        float dirX = Mathf.Cos(degrees * Mathf.Deg2Rad);
        float dirY = Mathf.Sin(degrees * Mathf.Deg2Rad);

        Vector2 direction = new Vector2(dirX, dirY);


        // The result is kept so that RemoveLaserPoints can later tell the same mirrors and stars
        // that the beam has left them.
        _reflectData = Laser.StartCalculateNewReflect(lineRenderer, StartPosition, direction, laserDistance);

        // Star hits are left out of the sorted points, so the line runs straight through stars and
        // bends only at mirrors.
        Vector3[] points = _reflectData.GetSortedPoints();
        lineRenderer.positionCount = points.Length;

        for (int i = 0; i < points.Length; i++)
        {
            lineRenderer.SetPosition(i, points[i]);
        }
        // Third: Update all Gameobjects of the new data properties

        AddLaserPoints();
    }
    void AddLaserPoints()
    {
        OnHitMirrors(true);
        OnHitStars(true);
    }
    void RemoveLaserPoints()
    {
        OnHitMirrors(false);
        OnHitStars(false);

        lineRenderer.positionCount = 0;

        // Setting this to null turns later OnHitMirrors and OnHitStars calls into no-ops, so a
        // second clear sends no duplicate stop notifications.
        _reflectData = null;
    }
    void OnHitMirrors(bool isCollided)
    {
        if (_reflectData == null) return;

        // Notifications go per recorded entry, so a mirror hit by two segments of the path is
        // notified twice.
        foreach ((MirrorSystem mirror, Vector3 point, int index) in _reflectData.mirrors)
        {
            if (isCollided) mirror.OnStartHit.Invoke();
            else mirror.OnStopHit.Invoke();
        }
    }
    void OnHitStars(bool isCollided)
    {
        if (_reflectData == null) return;

        // Stars receive the line material's color as read at call time, on both start and stop.
        Color laserColor = lineRenderer.material.color;

        foreach ((StarSystem star, Vector3 point, int index) in _reflectData.stars)
        {
            if (isCollided) star.OnStartHit.Invoke(laserColor);
            else star.OnStopHit.Invoke(laserColor);
        }
    }

    private void DropDownHandler()
    {
        StartCoroutine(OnDropDownLaserDelayed());
    }
    /// <summary>
    /// The broadcast waits for the end of this frame and then the next physics step. It therefore
    /// runs after the immediate recompute registered on drop, and makes every laser, this one
    /// included, recompute again.
    /// </summary>
    System.Collections.IEnumerator OnDropDownLaserDelayed()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForFixedUpdate();
        
        OnDropDownLaser?.Invoke();

    }

    private void PickUpHandler()
    {
        // Hands the parent slot's ObjectUIExtension to OnPickUpLaser listeners.
        OnPickUpLaser?.Invoke(transform.parent.GetComponent<ObjectUIExtension>());
    }

    void SaveLaserData()
    {
        if (!IsOnGrid && !IsOnInventory && !IsOnShop)
        {
            return;
        }

        Transform parentTrans = transform.parent;
        Transform rowTrans = parentTrans.parent;

        // The key is (the row's index among its siblings, the index of the row's parent among its
        // siblings). For example, a row that is third under a parent that is second gives (2, 1).
        Vector2Int indices = new Vector2Int(rowTrans.GetSiblingIndex(), rowTrans.parent.GetSiblingIndex());

        Vector3 position = parentTrans.position;

        // Position and rotation come from the parent slot, not the laser itself, and the color
        // comes from the line material.
        Vector3 rotation = parentTrans.rotation.eulerAngles;
        Color color = lineRenderer.material.color;

        bool isEditable = parentTrans.GetComponent<ObjectUIExtension>().EditableObject;

        SaveData?.Invoke(indices, position, rotation, color, PointsReward, PointsPriceValue, isEditable, IsOnGrid, IsOnInventory, IsOnShop);

        // The key is remembered so that the next pick-up removes the entry saved here, even if the
        // slot has changed since.
        LastPosition = indices;
    }

    void RemoveLaserData()
    {
        if (!IsOnGrid && !IsOnInventory && !IsOnShop)
        {
            return;
        }

        // Sends LastPosition from the most recent save; before any save, it holds whatever the
        // serialized field was set to.
        RemoveData?.Invoke(LastPosition, IsOnGrid, IsOnInventory, IsOnShop);
    }
}
