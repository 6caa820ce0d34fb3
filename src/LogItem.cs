/*
 * A log line that shows text, passed through the Persian fixer for right-to-left locales, and
 * fades the text and its outline out over the last part of its life.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogItem : MonoBehaviour
{
    public Text textComp;
    public Outline _outLineEffect;
    [Range(0f, 5f)]
    public float lifeTime;
    [Range(0f, 1f)]
    public float fadeOutStart;

    internal float logTime;

    float stepSize;
    float _lifeTime;

    void LogStart()
    {
        if (IsInvoking("FadeOut"))
        {
            CancelInvoke("FadeOut");
        }

        // Fading starts after fadeOutStart of the lifetime and then ticks once per fixed timestep.
        // Any pending fade is cancelled first, so a reused item restarts cleanly.
        InvokeRepeating("FadeOut", _lifeTime * fadeOutStart, Time.fixedDeltaTime);
    }

    public void SetText(string txt, Color col, float time = -1)
    {
        if (Localization.instance.isLTR)
        {
            textComp.text = txt;
        }
        else
        {
            textComp.text = UnityPersianSupport.PersianFixer.FixText(txt);
        }

        // A time of -1 means the inspector lifeTime is used.
        _lifeTime = time == -1 ? lifeTime : time;
        textComp.color = col;
        logTime = _lifeTime * (1 - fadeOutStart);
        textComp.color = new Color(textComp.color.r, textComp.color.g, textComp.color.b, 1);
        _outLineEffect.effectColor = new Color(_outLineEffect.effectColor.r,
            _outLineEffect.effectColor.g, _outLineEffect.effectColor.b, 1);

        LogStart();
        // This is the alpha drop per tick. With lifeTime 2, fadeOutStart 0.5 and a 0.02 s
        // timestep, logTime is 1 and stepSize is 0.02, so alpha falls from 1 to 0 over about 50
        // ticks.
        stepSize = 1 / (logTime / Time.fixedDeltaTime);
    }

    public string GetText()
    {
        return textComp.text;
    }

    void FadeOut()
    {
        logTime -= Time.fixedDeltaTime;
        if (logTime < 0)
        {
            CancelInvoke("FadeOut");
        }
        else
        {
            textComp.color = new Color(textComp.color.r, textComp.color.g, textComp.color.b,
                textComp.color.a - stepSize);
            _outLineEffect.effectColor = new Color(_outLineEffect.effectColor.r,
            _outLineEffect.effectColor.g, _outLineEffect.effectColor.b,
            textComp.color.a - stepSize);
        }
    }
}
