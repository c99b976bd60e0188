/*
 * Plays Attack when the player is within 3 units horizontally and at least SpeedAtk seconds have
 * built up, then restarts the timer. The timer keeps growing while the player is out of range, and
 * enabling resets the animation to Idle.
 */
using UnityEngine;

public class DinhbaControll : MonoBehaviour
{
    public float SpeedAtk = 2;
    private float _time;
    private Animator animator;
    private void Awake()
    {
        animator = this.GetComponent<Animator>();
    }
    private void OnEnable()
    {
        animator.Play("Idle");
    }
    void Update()
    {
        _time += Time.deltaTime;
        if (Mathf.Abs(this.transform.position.x - IPlayerController.Instance.transform.position.x) <= 3)
        {
            if (_time >= SpeedAtk)
            {
                _time = 0;
                animator.Play("Attack");
            }
        }
    }
}
