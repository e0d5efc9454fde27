/*
 * Goal trigger: when the ball enters and game.detimed is false, it calls ScoreRight if team is
 * true, otherwise ScoreLeft.
 */
using UnityEngine;

public class Vrata : MonoBehaviour
{

    public bool team; //0:Left, 1:Right
    Game game;
	
    void Start()
    {
        game = GameObject.Find("Game").GetComponent<Game>();
    }
    
    void Update()
    {

    }
    
    void OnTriggerEnter2D(Collider2D col)
    {
        if(col.name == "Ball(Clone)" && !game.detimed)
        {
            if (team)
                game.ScoreRight();
            else
                game.ScoreLeft();
        }
    }
}
