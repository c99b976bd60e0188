/*
 * A falling rock enemy. On each enable it freezes with the animator off, a kinematic body and the
 * collider off, then shakes sideways for 1.5 s after a 0.2 s delay, and finally re-enables
 * physics, animation and collision so it drops. Touching Land bounces it up at 3 units/s with its
 * collider off for 0.8 s. It is recycled below the camera view, or when a tagged player shot
 * leaves HpEnemy at zero or below.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class DaLan : IEnemyBasic
{
    CircleCollider2D colider;
    private Animator _ani;
    private Rigidbody2D _rigidbody;
    public override void OnEnable()
    {
        // Component lookups happen on the first enable only and are reused on later pooled
        // enables.
        if (colider == null)
        {
            colider = this.GetComponent<CircleCollider2D>();
        }
        if (_ani == null)
        {
            _ani = this.GetComponent<Animator>();
        }
        if (_rigidbody == null)
        {
            _rigidbody = this.GetComponent<Rigidbody2D>();
        }
        _ani.enabled = false;
        _rigidbody.isKinematic = true;
        StartCoroutine(Shake(.02f));
        colider.enabled = false;
    }
    public override void Update()
    {
        if (this.transform.position.y < Camera.main.transform.position.y - Camera.main.orthographicSize)
        {
            gameObject.Recycle();
            return;
        }
    }
    IEnumerator Shake(float shake)
    {
        yield return new WaitForSeconds(.2f);
        float elapsed = 0.0f;

        Vector3 originalPos = this.transform.position;
        while (elapsed < 1.5f)
        {
            elapsed += Time.deltaTime;

            // Within the 1.5 s loop percentComplete only reaches 0.5, so 4p−3 stays negative,
            // damper stays 1 and the sideways offset ranges over ±shake throughout.
            float percentComplete = elapsed / 3f;
            float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);

            float x = Random.value * 2.0f - 1.0f;
            x *= shake * damper;
            this.transform.position = new Vector3(originalPos.x + x, originalPos.y, originalPos.z);

            yield return null;
        }

        this.transform.position = originalPos;
        _ani.enabled = true;
        _rigidbody.isKinematic = false;
        colider.enabled = true;
    }
    public override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);
        if (other.tag == "Land")
        {
            _rigidbody.isKinematic = false;
            _rigidbody.velocity = new Vector2(0, 3);
            StartCoroutine(ColiderActive());
        }

        if (other.tag == "danThuong" || other.tag == "danM" || other.tag == "danS" || other.tag == "danL" || other.tag == "danF")
        {
            //Boom
            if (HpEnemy <= 0)
            {
                IGameController.Instance.EffectNoCau.Spawn(this.transform.position);

                gameObject.Recycle();
            }
        }
    }
    IEnumerator ColiderActive()
    {
        colider.enabled = false;
        yield return new WaitForSeconds(.8f);
        colider.enabled = true;
    }
}
