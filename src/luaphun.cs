using UnityEngine;

public class luaphun : MonoBehaviour
{
    Animator animator;
    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        // The fire animation plays while the player is within 5 units horizontally; Play is called
        // every frame in either state.
        if(Mathf.Abs(this.transform.position.x - IPlayerController.Instance.transform.position.x) <=5)
        {
            animator.Play("luamap6");
        }
        else
        {
            animator.Play("luamap6stop");
        }
    }
}
