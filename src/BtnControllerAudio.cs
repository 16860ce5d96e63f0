/*
 * A MonoBehaviour whose Start and Update hooks run but do nothing.
 */
using UnityEngine;

public class BtnControllerAudio : MonoBehaviour
{
    private void Start()
    {
               
    }

    void Update()
    {
        
    }
  
    }
