/*
 * Moves a background by a fraction of the camera's horizontal motion and eases it toward that
 * target each LateUpdate. It wraps the background by two widths when the camera gets more than one
 * width away. On a world reset it shifts by the camera's jump and resyncs, so the jump is not read
 * as motion.
 */
using UnityEngine;

public class ParallaxBackground : MonoBehaviour
{
    [Header("배경 설정")]
    [SerializeField] private float parallaxEffect = 0.5f;
    [SerializeField] private Transform cameraTransform;
    [SerializeField] private float smoothSpeed = 10f;

    [Header("무한 스크롤 설정")]
    [SerializeField] private bool enableInfiniteScroll = true;
    [SerializeField] private float textureUnitSizeX = 10f;

    private Vector3 lastCameraPosition;
    private float spriteWidth;
    private Vector3 targetPosition;

    void Start()
    {
        if (cameraTransform == null)
            cameraTransform = Camera.main.transform;

        lastCameraPosition = cameraTransform.position;
        targetPosition = transform.position;

        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        // Width in world units comes from the renderer's bounds, else from textureUnitSizeX.
        spriteWidth = sr != null ? sr.bounds.size.x : textureUnitSizeX;

        // 🛰️ 중앙 관제실에서 보낸 순간이동 신호 구독
        WorldPositionManager worldManager = Object.FindFirstObjectByType<WorldPositionManager>();
        if (worldManager != null)
        {
            worldManager.OnWorldReset += HandleWorldReset;
        }
    }

    private void HandleWorldReset()
    {
        // WorldPositionManager가 월드 좌표를 원점으로 밀어버린 그 순간,
        // 카메라는 까마득히 멀리 있지만 배경은 구형 좌표에 있음.
        // 이 간극을 한 방에 메우기 위해 배경을 확 당겨버림!
        float jumpAmount = lastCameraPosition.x - cameraTransform.position.x;

        Vector3 pos = transform.position;
        pos.x -= jumpAmount;
        transform.position = pos;
        // Syncing both values keeps the next LateUpdate from parallaxing the jump.
        targetPosition = transform.position;
        lastCameraPosition = cameraTransform.position;

        Debug.Log($"[Parallax Sync] 카메라 점프량: {jumpAmount}, 배경 좌표 보정 완료.");
    }

    private void LateUpdate()
    {
        // With parallaxEffect 0.5, a camera step of 2 moves the target 1, so the background trails
        // the camera.
        float deltaX = (cameraTransform.position - lastCameraPosition).x * parallaxEffect;
        targetPosition += new Vector3(deltaX, 0, 0);

        transform.position = Vector3.Lerp(transform.position, targetPosition, Time.deltaTime * smoothSpeed);
        lastCameraPosition = cameraTransform.position;

        if (enableInfiniteScroll)
        {
            HandleInfiniteScroll();
        }
    }

    private void HandleInfiniteScroll()
    {
        float distance = cameraTransform.position.x - transform.position.x;

        if (Mathf.Abs(distance) > spriteWidth)
        {
            // Jumps two widths toward the camera, e.g. width 10 with the camera 11 ahead moves it
            // 20 right. The target shifts too, so the lerp does not drag it back.
            float offset = Mathf.Sign(distance) * spriteWidth * 2f;
            transform.position += Vector3.right * offset;
            targetPosition += Vector3.right * offset;
        }
    }

    private void OnDestroy()
    {
        // 메모리 누수 방지
        WorldPositionManager worldManager = Object.FindFirstObjectByType<WorldPositionManager>();
        if (worldManager != null)
        {
            worldManager.OnWorldReset -= HandleWorldReset;
        }
    }
}
