/*
 * Drives one racer: every physics step it moves right by the UI speed. In first gear it plays the
 * run animation, and it ends the match as a loss if the traffic light has not turned green yet.
 * Entering any trigger ends the match as a win.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public Animator[] animators;
    public UIController ui;
    public MenuController menu;
    public TraficLight traffic;
    float movementSpeed;

    bool isStarted;

    void Start()
    {
        isStarted = false;
    }

    void FixedUpdate()
    {
            movementSpeed = ui.speed * 0.003f * Time.deltaTime;
            transform.Translate(movementSpeed, 0, 0);
		if (ui.gear == 1)
		{
            isStarted = true;
            foreach (var animator in animators)
            {
                animator.SetBool("Run", true);
                animator.SetBool("Stay", false);
            }
            if (isStarted == true)
            {
                isStarted = false;
            }
            if (traffic.start == false)
            {
                // The result text is the object name with LOSE appended directly, so a name like
                // Red gives RedLOSE.
                menu.EndGame(gameObject.name + "LOSE");
               traffic.gameObject.SetActive(false); 
            }
			
		}
			
		
		
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        menu.EndGame(gameObject.name + "WIN");
    }
}
