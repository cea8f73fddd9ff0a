using LANRIVEX.Task;
using UnityEngine;

/// <summary>
/// Shakes the camera: light, medium or heavy, for a short or a long time.
/// </summary>
public class Art_CameraShaker : MonoBehaviour
{
    public float lightAmount = 0.05f;
    public float mediumAmount = 0.1f;
    public float heavyAmount = 0.2f;
    public float shortTime = 0.2f;
    public float longTime = 0.5f;

    float m_amount;
    float m_remainTime;
    Vector3 m_basePosition;

    public void CameraShake(eCAMERASHAKE shake)
    {
        if (shake == eCAMERASHAKE.NONE)
        {
            return;
        }

        // SHORT and LONG alternate from SKILL_LIGHT_SHORT; the level changes every two values.
        int index = (int)shake - (int)eCAMERASHAKE.SKILL_LIGHT_SHORT;
        bool isLong = index % 2 == 1;
        int level = (index / 2) % 3;

        if (m_remainTime <= 0f)
        {
            m_basePosition = transform.localPosition;
        }
        m_amount = level == 0 ? lightAmount : (level == 1 ? mediumAmount : heavyAmount);
        m_remainTime = isLong ? longTime : shortTime;
    }

    void LateUpdate()
    {
        if (m_remainTime <= 0f)
        {
            return;
        }

        m_remainTime -= Time.deltaTime;
        if (m_remainTime <= 0f)
        {
            transform.localPosition = m_basePosition;
            return;
        }
        transform.localPosition = m_basePosition + new Vector3(Random.Range(-m_amount, m_amount), Random.Range(-m_amount, m_amount), 0f);
    }
}
