/*
 * Calls GameManager.GameOver when something touches the floor during the gameOvering phase.
 * Checking on stay as well as on enter catches a ball that is already lying there when that phase
 * starts.
 */
using UnityEngine;

public class Floor : MonoBehaviour
{
    public void OnCollisionEnter2D(Collision2D collision)
    {
        if (GameManager.Instance.gameOvering && !GameManager.Instance.gameOver)
            gameOver();
    }

    public void OnCollisionStay2D(Collision2D collision2D)
    {
        if (GameManager.Instance.gameOver || !GameManager.Instance.gameOvering)
            return;
        gameOver();
    }

    private void gameOver()
    {
        if (!GameManager.Instance.gameOvering)
            return;


        if (!GameManager.Instance.gameOver)
            GameManager.Instance.GameOver();
    }
}
