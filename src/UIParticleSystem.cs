using UnityEngine;

/// <summary>
/// 파티클 이펙트를 NGUI 위젯처럼 깊이(depth) 순서에 끼워 넣는 위젯. 깊이로 자식 렌더러들의
/// 렌더 큐를 정하고, 켜질 때 파티클을 다시 재생하며, UI를 숨길 때 함께 숨는다.
/// </summary>
public class UIParticleSystem : UIWidget
{
    /// <summary>
    /// NGUI 투명 위젯이 그려지는 렌더 큐의 시작.
    /// </summary>
    private const int BaseRenderQueue = 3000;

    /// <summary>
    /// true이면 켜고 꺼질 때 파티클을 다시 재생하거나 멈추지 않는다 (계속 도는 게이지 이펙트 등).
    /// </summary>
    public bool NotUseParticleEnable = false;

    private void OnEnable()
    {
        ForceApplyRenderQueue();

        if (NotUseParticleEnable == false)
        {
            ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>(true);
            for (int i = 0; i < particles.Length; i++)
            {
                particles[i].Play(false);
            }
        }
    }

    private void OnDisable()
    {
        if (NotUseParticleEnable == false)
        {
            ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>(true);
            for (int i = 0; i < particles.Length; i++)
            {
                particles[i].Stop(false);
            }
        }
    }

    /// <summary>
    /// 자식 렌더러들의 렌더 큐를 지금 깊이에 맞춘다.
    /// </summary>
    public void ForceApplyRenderQueue()
    {
        Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; i++)
        {
            Material material = renderers[i].material;
            if (material != null)
            {
                material.renderQueue = BaseRenderQueue + depth;
            }
        }
    }

    /// <summary>
    /// UI를 숨길 때 렌더러를 끄고 다시 보일 때 켠다.
    /// </summary>
    public void SetVisibleMode(bool visible)
    {
        Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].enabled = visible;
        }
    }
}
