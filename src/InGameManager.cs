using UnityEngine;

/// <summary>
/// Holds the round on the object named "Manager": the player's ship and the game-over screen that ends it.
/// </summary>
public class InGameManager : MonoBehaviour {
    public GameObject player;
    public GameObject gameOverScreen;

    public void GameOver(float delay) {
        Invoke("ShowGameOver", delay);
    }

    void ShowGameOver() {
        Debug.Log("Game over");
        gameOverScreen.SetActive(true);
    }
}
