/*
 * Base for views that run Init and then the attached ViewEffect's show on Start. When this object
 * carries a PreLoadResourcesManager, both wait until the shared Instance finishes preloading, not
 * that component. It also offers helpers for the common pop-up open and close sounds.
 */
using UnityEngine;

public class SoundView : BaseLoad
{
    protected ViewEffect viewEffect;

	protected virtual void Start ()
    {
        viewEffect = GetComponent<ViewEffect>();

        if (GetComponent<PreLoadResourcesManager>() != null)
        {
            PreLoadResourcesManager.Instance.StartPreLoad(() => 
            {
                Init();
                if (viewEffect != null)
                {
                    viewEffect.show();
                }
            });
        }
        else
        {
            Init();
            if (viewEffect != null)
            {
                viewEffect.show();
            }
        }
	}

    protected virtual void Init()
    {

    }

    protected void playOpenSound()
    {
        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_Pop_Up_Open);
    }

    protected void playCloseSound()
    {
        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_Pop_Up_Close);
    }
}
