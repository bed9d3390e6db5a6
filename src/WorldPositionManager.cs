/*
 * Tracks run progress by adding the player's forward speed times frame time every LateUpdate. Each
 * time the total crosses a multiple of zoneDistance, it fires OnZoneChanged. ResetWorld moves the
 * camera back to resetToPosition and shifts the player by the same offset. It then destroys
 * objects tagged Table, SnowBody and Note and raises OnWorldReset.
 */
using UnityEngine;

public class WorldPositionManager : MonoBehaviour
{
    [Header("추적 대상")]
    [SerializeField] private Transform playerTransform;
    [SerializeField] private Vector3 startOffset;
    [SerializeField] private Transform cameraTransform;
    
    [Header("리셋 설정")]
    [SerializeField] private float resetThreshold = 10000f;
    [SerializeField] private float resetToPosition = 100f;

    [Header("진행도 추적")]
    [SerializeField] private float zoneDistance = 1000f;
    private float totalDistance = 0f;
    private int currentZone = 0;
    
    public System.Action<int> OnZoneChanged;
    public System.Action OnWorldReset;

    /// <summary>
    /// Fills in references not assigned in the inspector. The player is looked up by the "Player"
    /// tag and stays null if none is found.
    /// </summary>
    void Start()
    {
        if (cameraTransform == null)
        {
            cameraTransform = Camera.main.transform;
        }
        
        if (playerTransform == null)
        {
            playerTransform = GameObject.FindGameObjectWithTag("Player")?.transform;
        }
    }

    void LateUpdate()
    {
        UpdateTotalDistance();
        CheckZoneChange();
    }

    void UpdateTotalDistance()
    {
        // The camera position cancels out, leaving Max(0, deltaTime × speed). At speed 10 and
        // deltaTime 0.02, this adds 0.2, and backward motion adds nothing.
        totalDistance += Mathf.Max(0, cameraTransform.position.x - (cameraTransform.position.x - Time.deltaTime * GetCurrentSpeed()));
    }

    public void ResetWorld()
    {
        // The offset is taken before the camera moves. With the camera at 10100 and
        // resetToPosition 100, the offset is 10000 and the player moves back 10000, keeping its
        // distance from the camera. totalDistance is not reset.
        float offset = cameraTransform.position.x - resetToPosition;
        
        Debug.Log($"[WorldReset] Offset: {offset:F2}, Total Distance: {totalDistance:F2}");
        
        Vector3 camPos = cameraTransform.position;
        camPos.x = resetToPosition;
        cameraTransform.position = camPos;
        
        if (playerTransform != null)
        {
            Vector3 playerPos = playerTransform.position;
            playerPos.x -= offset;
            playerTransform.position = playerPos;
        }

        DestroyObjects("Table");
        DestroyObjects("SnowBody");
        DestroyObjectsNotRemoveParent("Note");
        
        OnWorldReset?.Invoke();
    }

    public void DestroyObjects(string tag)
    {
        GameObject[] objects = GameObject.FindGameObjectsWithTag(tag);
        foreach(GameObject obj in objects)
        {
            // Assumes each tagged object is a child and removes its whole parent.
            Destroy(obj.transform.parent.gameObject);
        }
    }
    
    public void DestroyObjectsNotRemoveParent(string tag)
    {
        GameObject[] objects = GameObject.FindGameObjectsWithTag(tag);
        foreach(GameObject obj in objects)
        {
            Destroy(obj);
        }
    }

    void CheckZoneChange()
    {
        // With totalDistance 2500 and zoneDistance 1000, the zone is 2, and the event fires only
        // when this value changes.
        int newZone = Mathf.FloorToInt(totalDistance / zoneDistance);
        
        if (newZone != currentZone)
        {
            currentZone = newZone;
            OnZoneChanged?.Invoke(currentZone);
            Debug.Log($"[Zone Changed] 구역 {currentZone} 진입!");
        }
    }

    float GetCurrentSpeed()
    {
        if (playerTransform != null)
        {
            Rigidbody2D rb = playerTransform.GetComponent<Rigidbody2D>();
            if (rb != null) return rb.velocity.x;
        }
        // Falls back to 10 when there is no player or no Rigidbody2D.
        return 10f;
    }

    public float GetTotalDistance() => totalDistance;
    public int GetCurrentZone() => currentZone;
    /// <summary>
    /// The remainder within the current zone, so 2500 gives 500.
    /// </summary>
    public float GetDistanceInCurrentZone() => totalDistance % zoneDistance;
}
