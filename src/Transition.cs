/*
 * Fades the screen by firing the animator's Fade trigger, then loads the named scene after delay
 * seconds; it can also quit the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Transition : MonoBehaviour
{
    [SerializeField] private float delay = 0.5f;
    private Animator animator;

    void Start()
    {
        animator = GetComponent<Animator>();
    }

    public void SceneChange(string sceneName)
    {
        StartCoroutine(sceneChange(sceneName, delay));
    }

    System.Collections.IEnumerator sceneChange(string name, float delay)
    {
        animator.SetTrigger("Fade");
        // The wait lets the fade play before the scene is replaced.
        yield return new WaitForSeconds(delay);
        SceneManager.LoadScene(name);
    }

    public void ExitGame()
    {
        Application.Quit();
    }
}
