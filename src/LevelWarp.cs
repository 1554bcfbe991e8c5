/*
 * Handles menu and transition actions. LoadNextLevel stores a build index and starts the "FadeOut"
 * animation trigger. OnFadeComplete then loads the stored index, so it relies on LoadNextLevel
 * having run first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelWarp : MonoBehaviour
{
    public Animator anim;
    private int levelToLoad;

    public GameObject htpImage;

    private void Awake() {
        // The how-to-play image starts hidden and is only shown by OpenHowToPlay.
        htpImage.SetActive(false);
    }
    
    public void LoadNextLevel(int levelIndex){
        levelToLoad = levelIndex; 
        anim.SetTrigger("FadeOut");
    }

    public void OnFadeComplete(){
            SceneManager.LoadScene(levelToLoad);
    }

    public void startCreditsScene() {
        SceneManager.LoadScene("Credits_GGJ2021");
    }

    public void OpenHowToPlay() {
        htpImage.SetActive(true);
    }

    public void CloseHowToPlay() {
        htpImage.SetActive(false);
    }

    public void OnEndCredits() {
        // Build index 0 is loaded after the credits.
        SceneManager.LoadScene(0);
    }
}
