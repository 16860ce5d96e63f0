/*
 * Walks a citizen sprite along the X axis only. Start picks one of three behaviours at random:
 * walk 10 units right, walk to the nearest "Stop"-tagged object, or walk to a random
 * "House"-tagged object. Update then runs the matching mover each frame. The movers face the
 * sprite through SetDirection, which also replays "Walk". The citizen is destroyed once lifeTime
 * seconds have passed since Start, or earlier if it stands at a stop while a "Bus"-tagged object
 * is within busTriggerDistance.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class CitizenController : MonoBehaviour
{
    [SerializeField] private float moveSpeed = 2f;
    [SerializeField] private float lifeTime = 10f;
    [SerializeField] private float waitTime = 3f;
    [SerializeField] private float busTriggerDistance = 2f;

    private int behaviorType;
    private Vector2 targetPosition;
    /// <summary>
    /// Time.time at Start; Update compares the elapsed time against lifeTime.
    /// </summary>
    private float startTime;
    private bool isWaiting = false;
    private bool isAtStop = false;
    private bool isAtHouse = false;
    private bool isFacingRight = true;

    /// <summary>
    /// Both arrays are filled once in Start, so stops or houses created later are not seen.
    /// </summary>
    private Transform[] stops;
    private Transform[] houses;
    private Vector3 direction;
    private SpriteRenderer spriteRenderer;

    private void Start()
    {
        stops = GameObject.FindGameObjectsWithTag("Stop").Select(go => go.transform).ToArray();
        houses = GameObject.FindGameObjectsWithTag("House").Select(go => go.transform).ToArray();
        spriteRenderer = GetComponent<SpriteRenderer>();

        // Выбираем поведение при запуске
        behaviorType = Random.Range(1, 4);
        startTime = Time.time;

        // Random.Range with int bounds excludes the upper one, so behaviorType is 1, 2 or 3 and
        // exactly one case matches here and in Update.
        switch (behaviorType)
        {
            case 1: // Прямолинейное движение на 10 единиц
                targetPosition = transform.position + new Vector3(10f, 0);
                break;
            case 2: // Движение к ближайшей остановке
                // FindClosestStop reads stops[0], so this case needs at least one "Stop" object;
                // case 3 likewise needs at least one "House".
                targetPosition = FindClosestStop().position;
                break;
            case 3: // Движение к случайному дому
                targetPosition = houses[Random.Range(0, houses.Length)].position;
                break;
        }
        // Faces the sprite toward the target before the first Update.
        SetDirection(targetPosition);
    }


    private void Update()
    {
        if (Time.time - startTime > lifeTime)
        {
            Destroy(gameObject);
            return;
        }

        switch (behaviorType)
        {
            case 1:
                MoveToTargetXOnly();
                break;
            case 2:
                MoveToStopXOnly();
                break;
            case 3:
                MoveToHouseXOnly();
                break;
        }
    }

    /// <summary>
    /// Takes effect on the next frame, since the movers read moveSpeed as their MoveTowards step.
    /// </summary>
    public void SwitchSpeed(int speed)
    {
        moveSpeed = speed;
    }

    private void MoveToTargetXOnly()
    {
        // MoveTowards moves at most moveSpeed * deltaTime and never overshoots; with speed 2 and
        // deltaTime 0.02 that is 0.04 units per frame.
        float currentX = transform.position.x;
        float targetX = targetPosition.x;

        // Двигаемся только по оси X
        transform.position = new Vector3(
            Mathf.MoveTowards(currentX, targetX, moveSpeed * Time.deltaTime),
            transform.position.y,  // Y не меняем
            transform.position.z   // Z не меняем
        );

        // Runs every frame, even after arrival; when x equals the target, SetDirection takes its
        // else branch and faces left.
        SetDirection(targetPosition);
    }

    private void MoveToStopXOnly()
    {
        if (!isAtStop)
        {
            float currentX = transform.position.x;
            float targetX = targetPosition.x;

            // The offset is rolled anew each frame and placed on the side the sprite last faced.
            // For example, a stop at x 5, facing right, with offset 1.2, gives an aim of 6.2 this
            // frame.
            float offset = Random.Range(0.5f, 2.0f);

            float offsetX = targetX + (isFacingRight ? offset : -offset);

            transform.position = new Vector3(
                Mathf.MoveTowards(currentX, offsetX, moveSpeed * Time.deltaTime),
                transform.position.y,
                transform.position.z
            );

            SetDirection(new Vector2(offsetX, transform.position.y));

            // Compares the position from before this frame's step with this frame's aim, within
            // 0.1 units.
            if (Mathf.Abs(currentX - offsetX) < 0.1f)
            {
                isAtStop = true;
            }
        }


        // While waiting at the stop with no bus near, "AroundFace" is replayed every frame, since
        // SetDirection no longer runs.
        if (isAtStop && !IsBusNear())
        {
            GetComponent<Animator>().Play("AroundFace");
        }


        if (isAtStop && IsBusNear())
        {
            Destroy(gameObject);
        }
    }

    private void MoveToHouseXOnly()
    {
        if (!isAtHouse)
        {
            float currentX = transform.position.x;
            float targetX = targetPosition.x;

            transform.position = new Vector3(
                Mathf.MoveTowards(currentX, targetX, moveSpeed * Time.deltaTime),
                transform.position.y,
                transform.position.z
            );

            SetDirection(targetPosition);

            // isAtHouse blocks re-entry, so WaitAtHouse starts once per arrival.
            if (Mathf.Abs(currentX - targetX) < 0.1f)
            {
                isAtHouse = true;
                StartCoroutine(WaitAtHouse());
            }
        }
    }

    /// <summary>
    /// A target exactly level in x counts as left.
    /// </summary>
    private void SetDirection(Vector2 target)
    {
        // Устанавливаем направление взгляда по X
        if (target.x > transform.position.x)
        {
            isFacingRight = true;
            spriteRenderer.flipX = false;
        }
        else
        {
            isFacingRight = false;
            spriteRenderer.flipX = true;
        }
        // Called each moving frame, so "Walk" is replayed continually.
        GetComponent<Animator>().Play("Walk");

    }

    private IEnumerator WaitAtHouse()
    {
        isWaiting = true;
        GetComponent<Animator>().Play("AroundBack");
        yield return new WaitForSeconds(waitTime);
        isWaiting = false;
        isAtHouse = false;
        // With isAtHouse cleared, MoveToHouseXOnly walks 10 units further and then waits again, a
        // cycle ended only by lifeTime.
        targetPosition = transform.position + new Vector3(10f, 0);
    }

    /// <summary>
    /// Linear scan; the strict less-than keeps the earlier stop on equal distances.
    /// </summary>
    private Transform FindClosestStop()
    {
        Transform closest = stops[0];
        float minDistance = Vector2.Distance(transform.position, stops[0].position);

        for (int i = 1; i < stops.Length; i++)
        {
            float distance = Vector2.Distance(transform.position, stops[i].position);
            if (distance < minDistance)
            {
                minDistance = distance;
                closest = stops[i];
            }
        }
        return closest;
    }

    private bool IsBusNear()
    {
        // Searches all "Bus"-tagged objects on every call, and MoveToStopXOnly calls it up to
        // twice per frame.
        GameObject[] buses = GameObject.FindGameObjectsWithTag("Bus");
        foreach (GameObject bus in buses)
        {
            if (Vector2.Distance(transform.position, bus.transform.position) < busTriggerDistance)
            {
                return true;
            }
        }
        return false;
    }
}
