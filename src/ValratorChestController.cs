/*
 * Pauses and resumes a chest animation and its particles by setting the Animator speed to 0 or 1,
 * and destroys the chest object in OnAnimFinish.
 */
using UnityEngine;

public class ValratorChestController : MonoBehaviour
{
    public GameMain m_GameMain;
    public CrosswordMain m_CrosswordMain;

    public Animator m_Animator;
    public ParticleSystem m_ParticleSystem;

    // Update is called once per frame
    void Update()
    {

    }

    public void playAnim()
    {
        if (null != m_Animator)
        {
            // Nothing happens while layer 0 has no current clip. The speed check makes repeated
            // calls no-ops, so the particles do not restart.
            AnimatorClipInfo[] animClipInfos = m_Animator.GetCurrentAnimatorClipInfo(0);
            foreach(AnimatorClipInfo animClipInfo in animClipInfos)
            {
                if (m_Animator.speed <= 0)
                {
                    m_Animator.speed = 1;
                    m_ParticleSystem.Play();
                }
            }
        }
    }

    public void stopAnim()
    {
        if (null != m_Animator)
        {
            AnimatorClipInfo[] animClipInfos = m_Animator.GetCurrentAnimatorClipInfo(0);
            foreach (AnimatorClipInfo animClipInfo in animClipInfos)
            {
                if (m_Animator.speed > 0)
                {
                     m_Animator.speed = 0;
                    m_ParticleSystem.Pause();
                }
            }
        }
       
    }

    public void OnAnimFinish()
    {
        Destroy(gameObject);
    }
}
