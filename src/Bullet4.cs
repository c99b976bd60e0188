/*
 * Moves like its BulletMove base while a coroutine spins BulletTransform by -30 degrees about Z on
 * each tick. The coroutine is started on every enable and stopped on disable.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;

public class Bullet4 : BulletMove
{
    public Transform BulletTransform;
    Coroutine _coroutine;

    public override void OnEnable()
    {
        base.OnEnable();
        _coroutine = this.StartCoroutine(AutoRotate());
    }
    void OnDisable()
    {
        this.StopCoroutine(_coroutine);
    }
    public override void InitBullet(Vector2 position, float angle)
    {
        base.InitBullet(position,angle);
    }
    public override void Update()
    {
        base.Update();
    }
    public IEnumerator AutoRotate()
    {
        while (true)
        {
            // The wait length is whatever deltaTime was at that moment, so the spin follows the
            // frame rate rather than a fixed degrees-per-second.
            yield return new WaitForSeconds(Time.deltaTime);
            BulletTransform.eulerAngles += new Vector3(0, 0, -30);
        }
    }
}
