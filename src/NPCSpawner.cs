using UnityEngine;

public class NPCSpawner : MonoBehaviour
{
    [SerializeField] private GameObject[] npcPrefabs;
    [SerializeField] private Transform[] spawnPoints;
    [SerializeField] private float spawnInterval = 2f;

    private const int MaxNPCs = 50;

    private void Start()
    {
        Invoke(nameof(SpawnNPC), 0f);
    }

    private void SpawnNPC()
    {
        // Each spawn schedules the next one after a new random interval of 1 to 4 seconds.
        spawnInterval = Random.Range(1, 5);
        Invoke(nameof(SpawnNPC), spawnInterval);

        // Counts all objects tagged NPC each spawn; the cap is 50 live NPCs.
        if (GameObject.FindGameObjectsWithTag("NPC").Length < MaxNPCs)
        {
            // Выбираем случайную точку спавна
            int spawnIndex = Random.Range(0, spawnPoints.Length);
            Transform spawnPoint = spawnPoints[spawnIndex];

            // Создаем NPC в выбранной точке
            GameObject npc = Instantiate(npcPrefabs[Random.Range(0, npcPrefabs.Length)], spawnPoint.position, Quaternion.identity);
            npc.tag = "NPC";
        }
    }
}
