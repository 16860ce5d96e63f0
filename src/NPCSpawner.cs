using UnityEngine;

public class NPCSpawner : MonoBehaviour
{
    [SerializeField] private GameObject[] npcPrefabs;
    [SerializeField] private Transform[] spawnPoints;
    [SerializeField] private float spawnInterval = 2f;

    private const int MaxNPCs = 50;

    private void Start()
    {
        InvokeRepeating(nameof(SpawnNPC), 0f, spawnInterval);
    }

    private void SpawnNPC()
    {
        // The repeat interval was fixed when InvokeRepeating started, so changing this field does
        // not change spawn timing.
        spawnInterval = Random.Range(1, 5);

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
