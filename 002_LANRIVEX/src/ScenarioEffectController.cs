/*
 * Controls one scenario effect object. The constructor parks it hidden under a standby root.
 * `Play` moves it under a parent at an offset and restarts it. `PlayAndEndWait` plays it at zero
 * offset and yields until no particle system in it is playing. `Stop` hides it and returns it to
 * the standby root, and it stays under the play parent until then.
 */
using System.Collections;
using UnityEngine;
using LANRIVEX.Tables;

/// <summary>
/// シナリオエフェクトひとつの再生制御。再生していない間は待機Rootの下で非表示にしておく
/// </summary>
public class ScenarioEffectController
{
    /// マスターデータ
    public ScenarioEffect Master { get; private set; }

    /// 待機中のエフェクトのRoot
    private GameObject standbyEffectRoot;
    /// エフェクトのオブジェクト
    private GameObject effectObject;

    public ScenarioEffectController( GameObject standbyEffectRoot, ScenarioEffect master, GameObject effectObject )
    {
        this.standbyEffectRoot = standbyEffectRoot;
        this.Master = master;
        this.effectObject = effectObject;

        Stop();
    }

    /// <summary>
    /// parentの下、offsetの位置で再生する
    /// </summary>
    public void Play( Transform parent, Vector2 offset )
    {
        // 一度非表示にしてから表示し、パーティクルを最初から再生させる
        effectObject.SetActive( false );
        // `localPosition` is set after reparenting, so the offset is relative to the new parent.
        effectObject.transform.SetParentAndReset( parent );
        effectObject.transform.localPosition = new Vector3( offset.x, offset.y, 0f );
        effectObject.SetActive( true );

        foreach ( ParticleSystem particle in effectObject.GetComponentsInChildren<ParticleSystem>() )
        {
            // `Play(false)` starts only this system; the loop covers every child system.
            particle.Play( false );
        }
    }

    /// <summary>
    /// 画面全体に再生し、パーティクルが止まるまで待つ
    /// </summary>
    public IEnumerator PlayAndEndWait( Transform parent )
    {
        Play( parent, Vector2.zero );

        // The systems are collected once; null entries are skipped by `IsPlaying`.
        ParticleSystem[] particles = effectObject.GetComponentsInChildren<ParticleSystem>();
        while ( IsPlaying( particles ) )
        {
            yield return null;
        }
    }

    /// <summary>
    /// 停止して待機Rootに戻す
    /// </summary>
    public void Stop()
    {
        effectObject.SetActive( false );
        effectObject.transform.SetParentAndReset( standbyEffectRoot.transform );
    }

    /// <summary>
    /// True while any one system plays; an empty array gives false, so the wait ends at once.
    /// </summary>
    private static bool IsPlaying( ParticleSystem[] particles )
    {
        foreach ( ParticleSystem particle in particles )
        {
            if ( particle != null && particle.isPlaying )
            {
                return true;
            }
        }
        return false;
    }
}
