/*
 * Runs a scripted scene once the player enters this 2D trigger, but only while the MiniGameCar
 * PlayerPrefs value is zero. StartCutScene swaps which scene objects are shown, starts the
 * SceneOne animation and marks the player as in a scene. EndCutScene, Final and End are public
 * steps that take the scene further: hiding the player, starting later animations and fading the
 * screen in.
 */
using Player;
using UnityEngine;

public class CutSceneOne : MonoBehaviour
{
    [SerializeField] private GameObject _spawnHumans;
    [SerializeField] private GameObject _spawnMachine;

    [SerializeField] private Animator _animScene;
    
    [SerializeField] private Animator _animEvacuator;
    [SerializeField] private Animator _animMoskvich;
    [SerializeField] private Animator _animVoditel;
    [SerializeField] private Animator _animEvac;

    [SerializeField] private PlayerMovement _player;

    [SerializeField] private GameObject _fade;

    [SerializeField] private GameObject _bus;

    private void Start()
    {
        // A nonzero flag deactivates this whole object, so the trigger cannot start the scene
        // again.
        if(PlayerPrefs.GetInt("MiniGameCar") != 0) gameObject.SetActive(false);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player" && PlayerPrefs.GetInt("MiniGameCar") == 0) StartCutScene();
    }

    private void StartCutScene()
    {
        _animEvacuator.gameObject.SetActive(true);
        _animMoskvich.gameObject.SetActive(true);

        _bus.SetActive(false);

        _animEvac.gameObject.SetActive(true);
        _animVoditel.gameObject.SetActive(true);

        _spawnHumans.SetActive(false);
        _spawnMachine.SetActive(false);
        _animScene.Play("SceneOne");
        _player.IsScene = true;
        // Turning off this object's circle collider stops further trigger entries from restarting
        // the scene while it plays.
        GetComponent<CircleCollider2D>().enabled = false;
    }

    public void EndCutScene() 
    {
        _animMoskvich.Play("Stop");
        _animEvacuator.Play("Evac");       
        _player.gameObject.SetActive(false);
    }

    public void Final()
    {
        _animEvacuator.Play("StartNewScene");
        GetComponent<Animator>().Play("SceneFour");
    }

    public void End()
    {
        _fade.SetActive(true);
        _fade.GetComponent<Animator>().Play("FadeIn");
    }
}
