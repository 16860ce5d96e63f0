/*
 * Stores choices in PlayerPrefs under three key groups: MiniGameCar, Dron and Electr. Each Change
 * method writes the number under the main key and under a matching Old key, plus a 1 or 0
 * IfUnlocked flag. ResetAll wipes every key, and ReloadScene reloads the active scene by name.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class SpecController : MonoBehaviour
{
    public void ChangeCar(int spec)
    {
        PlayerPrefs.SetInt("MiniGameCar", spec);
        PlayerPrefs.SetInt("MiniGameCarOld",spec);
        PlayerPrefs.SetInt("MiniGameCarIfUnlocked", UnlockedCar(spec));
    }
    public void ChangeDron(int spec)
    {
        PlayerPrefs.SetInt("Dron", spec);
        PlayerPrefs.SetInt("DronOld", spec);
        PlayerPrefs.SetInt("DronIfUnlocked", UnlockedCar(spec));
    }
    public void ChangeElectr(int spec)
    {
        PlayerPrefs.SetInt("Electr", spec);
        PlayerPrefs.SetInt("ElectrOld", spec);
        PlayerPrefs.SetInt("ElectrIfUnlocked", UnlockedCar(spec));
    }    
    public void ResetAll()
    {
        PlayerPrefs.DeleteAll();
    }
    static int UnlockedCar(int spec)
    {
        // Returns 1 for any spec of 0 or more and 0 for negatives, so -1 stores 0.
        if (spec > -1) { return 1; } else { return 0; }
    }
    public void ReloadScene()
    {
        // The name is read before unloading so LoadScene can bring the same scene back.
        var currentScene = SceneManager.GetActiveScene().name;
        SceneManager.UnloadSceneAsync(currentScene);
        SceneManager.LoadScene(currentScene);
    }
}
