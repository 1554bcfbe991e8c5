/*
 * Each frame, this checks for a lose condition (player health 0) and a win condition (every
 * registered toy is in a safe zone), then loads the matching scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public PlayerMovementScript playerScript;
    private void Update() {
        if (playerScript.health == 0){
            GameOver();
        }
        if (CheckToys()) {
            Win();
        }
    }

    private bool CheckToys() {
        // If no toys are registered, the loop never runs and this returns true.
        foreach (Toy toy in Toys.toysInWorld) {
            if (toy.GetToyState != Toy.ToyState.InSafeZone) {
                return false;
            }
        }
        return true;
    }
    
    public void GameOver() {
        SceneManager.LoadScene("MainMockupScene");
    }

    public void Win() {
        SceneManager.LoadScene("Credits_GGJ2021");
    }
}
