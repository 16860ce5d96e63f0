/*
 * On load, plays a video from StreamingAssets if a VideoPlayer is assigned. It also provides
 * methods to load _nameScene or quit the application.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

public class TransitionsController : MonoBehaviour
{
    [SerializeField] private VideoPlayer _videoPlayer;
    [SerializeField] private string _videoName;
    [SerializeField] private string _nameScene;

    private void Awake()
    {
        if (_videoPlayer != null)
        {
            // Path.Combine joins the StreamingAssets folder and _videoName into the address the
            // player reads.
            _videoPlayer.url = Path.Combine(Application.streamingAssetsPath, _videoName);
            _videoPlayer.Play();
        }
    }
    public void NextScene()
    {
        SceneManager.LoadScene(_nameScene);
    }
    public void Exit()
    {
        // Application.Quit has no effect when running in the Unity editor.
        Application.Quit();
    }
}
