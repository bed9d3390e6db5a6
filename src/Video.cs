/*
 * Restarts the assigned video from frame zero on enable and stops it on disable.
 */
using UnityEngine;

public class Video : MonoBehaviour
{  
    public UnityEngine.Video.VideoPlayer videoPlayer;
    void OnEnable()
    {
        videoPlayer.frame = 0;
        videoPlayer.Play();
    }

    void OnDisable()
    {
        videoPlayer.Stop();
    }   
}
