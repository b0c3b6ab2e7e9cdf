// Stand-ins for the Unity plug-ins the scripts use: NGUI (UILabel, UISprite, UITexture, UIButton,
// NGUITools), DOTween (DG.Tweening), Final IK (RootMotion.FinalIK), SALSA (CrazyMinnow.SALSA) and
// Behavior Designer (BehaviorDesigner.Runtime). Not their code: small replacements that hold the
// state the scripts set; NGUITools sets layers and the tweens run on the host loop.
using System;
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
}

public class UISprite : MonoBehaviour
{
    public float fillAmount = 1f;
}

public class UITexture : MonoBehaviour
{
    public float fillAmount = 1f;
}

public class UIButton : MonoBehaviour
{
    public string normalSprite = "";
}

public static class NGUITools
{
    public static void SetChildLayer(Transform t, int layer)
    {
        for (int i = 0; i < t.childCount; i++)
        {
            t.GetChild(i).gameObject.layer = layer;
            SetChildLayer(t.GetChild(i), layer);
        }
    }
}

namespace DG.Tweening
{
    public class Tweener { }

    // Each tween moves its value in a straight line over the duration on the host loop.
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return Tween(target, target.localScale, new Vector3(endValue, endValue, endValue), duration, v => target.localScale = v);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Tween(target, target.localPosition, endValue, duration, v => target.localPosition = v);
        }

        static Tweener Tween(Transform target, Vector3 from, Vector3 to, float duration, Action<Vector3> set)
        {
            float start = Time.time;
            EngineHost.OnFrame(() =>
            {
                if (!target) return false;
                float t = Math.Min((Time.time - start) / duration, 1f);
                set(from + (to - from) * t);
                return t < 1f;
            });
            return new Tweener();
        }
    }
}

namespace RootMotion.FinalIK
{
    public class AimIK : MonoBehaviour { }

    public class Poser : MonoBehaviour
    {
        public Transform poseRoot;
        public float weight;
    }
}

namespace CrazyMinnow.SALSA
{
    public class RandomEyes3D : MonoBehaviour
    {
        public GameObject lookTarget;
        public bool targetAffinity;
        public bool trackBehind;
        public float rangeOfMotion = 50f;

        public void SetLookTarget(GameObject target) { lookTarget = target; }
        public void SetTargetAffinity(bool affinity) { targetAffinity = affinity; }
    }
}

namespace BehaviorDesigner.Runtime
{
    public class BehaviorTree : MonoBehaviour
    {
        public bool running = true;

        public void EnableBehavior() { running = true; }
        public void DisableBehavior() { running = false; }
    }
}
