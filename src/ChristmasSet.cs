/*
 * Switches the scene between a normal and a Christmas look and runs a firework effect tied to the
 * player's animation. ChangeState swaps the tree, cloud and grass materials, toggles the Christmas
 * props against the road and writes the global PlayerPrefsKey.IsInChristmas flag. ShowFireWork
 * spawns firework prefabs under FirePos, up to six at a time, pauses the player's animation state
 * machine and schedules DelayDelete to resume it. Meanwhile Update eases ButtonMask toward the
 * share of slots in use. Start subscribes to the player's MoveComplete event and OnDestroy removes
 * it, and that event ends a pending firework wait early.
 */
using UnityEngine;

public class ChristmasSet : MonoBehaviour
{
    //树设置材质
    public MeshRenderer[] TreeRender;
    public Material[] TreeMaterial;
    public Material[] ChrisTreeMaterial;

    public MeshRenderer[] CloudRender;
    public Material[] CloudMaterial;
    public Material[] ChrisCloudMaterial;

    public MeshRenderer[] GrassRender;
    public Material GrassMaterial;
    public Material GrassChrisMaterial;

    public GameObject ChrisItems;
    public GameObject Road;
    //圣诞树
    public Transform ChristmasTree;
    public Transform SnowMan;
    public Transform Lantern;
    public Transform SnowBox;

    public CanShowButton ButtonSet;
    public UISprite ButtonMask;
    //烟火放置处
    public Transform FirePos;

    //狗狗动作控制
    public PlayerAniController PlayerControl;

    /// <summary>
    /// Guards ChangeState so that repeating the current state does nothing.
    /// </summary>
    private bool IsInChris = false;
    /// <summary>
    /// Caps the live fireworks under FirePos, and also serves as the divisor for the button mask
    /// fill.
    /// </summary>
    private int maxCount = 6;

    private void OnDestroy()
    {
        if (PlayerControl)
        {
            PlayerControl.MoveComplete -= ActionCall;
        }
    }

    /// <summary>
    /// Falls back to the first PlayerAniController under the parent. The handler added here is
    /// removed in OnDestroy.
    /// </summary>
    void Start()
    {
        if (PlayerControl == null)
        {
            PlayerControl = transform.parent.GetComponentInChildren<PlayerAniController>();
        }
        PlayerControl.MoveComplete += ActionCall;
    }

    /// <summary>
    /// When the player finishes a move, a pending DelayDelete runs now instead of on its timer.
    /// CancelInvoke with no name cancels every pending Invoke on this component.
    /// </summary>
    private void ActionCall(object sender, int e)
    {
        if (IsInvoking("DelayDelete"))
        {
            CancelInvoke();
        }
        DelayDelete();
    }

    /// <summary>
    /// Passing true, the default, enters the Christmas look. The tree and cloud material arrays are
    /// read by renderer index, so each must be at least as long as its renderer array.
    /// </summary>
    public void ChangeState(bool IsChris = true)
    {
        if (IsChris && !IsInChris)
        {
            IsInChris = true;
            ChrisItems.SetActive(true);
            Road.SetActive(false);
            ButtonSet.Hide();
            for (int i = 0; i < TreeRender.Length; i++)
            {
                TreeRender[i].material = ChrisTreeMaterial[i];
            }
            for (int i = 0; i < GrassRender.Length; i++)
            {
                GrassRender[i].material = GrassChrisMaterial;
            }
            for (int i = 0; i < CloudRender.Length; i++)
            {
                CloudRender[i].material = ChrisCloudMaterial[i];
            }
            PlayerPrefsKey.IsInChristmas = true;
        }
        else if (!IsChris && IsInChris)
        {
            IsInChris = false;
            ChrisItems.SetActive(false);
            Road.SetActive(true);
            ButtonSet.Show();
            for (int i = 0; i < TreeRender.Length; i++)
            {
                TreeRender[i].material = TreeMaterial[i];
            }
            for (int i = 0; i < CloudRender.Length; i++)
            {
                CloudRender[i].material = CloudMaterial[i];
            }
            for (int i = 0; i < GrassRender.Length; i++)
            {
                GrassRender[i].material = GrassMaterial;
            }
            PlayerPrefsKey.IsInChristmas = false;
        }
    }

    //从预置体中实例出来的烟花
    public void ShowFireWork() // 播放烟花
    {
        // With six fireworks already live, the request is ignored, so repeated taps cannot pile up
        // effects.
        if (FirePos.childCount >= maxCount)
        {
            return;
        }
        PlayerPrefsKey.IsPlayFire = true;
        // The saved index selects the Resources prefab FireWorks/Effect_N and is raised by one
        // afterwards, so each call loads the next numbered prefab.
        int index = PlayerPrefsKey.FireWorkIndex;
        string FirePath = "FireWorks/Effect_" + index;

        GameObject Fire = Instantiate(Resources.Load(FirePath), FirePos) as GameObject;
        Fire.transform.localScale = Vector3.one;
        Fire.transform.localPosition = Vector3.zero;
        // The prefab's destroyByTime component supplies how long to wait before DelayDelete runs.
        destroyByTime fireTimer = Fire.GetComponent<destroyByTime>();

        PlayerPrefsKey.FireWorkIndex = index + 1;
        // Each new firework restarts the wait, so the player resumes only after the latest
        // firework's time.
        if (IsInvoking("DelayDelete"))
        {
            CancelInvoke();
        }

        // Covers a call that arrives before Start has found the controller, avoiding a null
        // reference on the next line.
        if (PlayerControl == null)
        {
            PlayerControl = transform.parent.GetComponentInChildren<PlayerAniController>();
            PlayerControl.MoveComplete += ActionCall;
        }
        // Stop pauses the player's repeating actions while fireworks play. DelayDelete and
        // OnDisable set PlayAction back.
        PlayerControl.repeatSet.currentState = RepeatStateMachine.AnimalsStates.Stop;

        Invoke("DelayDelete", fireTimer.DeatroyTime);
    }

    void Update()
    {
        // The mask only moves while fireworks play, and DelayDelete resets it to 0.
        if (!PlayerPrefsKey.IsPlayFire)
            return;
        //计算比例
        float value = FirePos.childCount * 1f / maxCount;
        // For example, 3 of 6 slots gives a target of 0.5, which a step of 0.02 per frame reaches
        // from 0 in 25 frames.
        ButtonMask.fillAmount = Approach(ButtonMask.fillAmount, value, 0.02f);
    }

    void DeleteOld()
    {
        // Each child is detached first so childCount drops at once. Destroy only removes the
        // object at the end of the frame, so without the detach this loop would not end.
        while (FirePos.childCount != 0)
        {
            Transform child = FirePos.GetChild(0);
            child.parent = null;
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Steps from toward to by a fixed amount without overshooting. For example, from 0.49 toward
    /// 0.5 with step 0.02 returns 0.5 rather than 0.51. Equal inputs go through the else branch and
    /// return to.
    /// </summary>
    public static float Approach(float from, float to, float amount)
    {
        if (from < to)
        {
            from += amount;
            if (from > to)
            {
                return to;
            }
        }
        else
        {
            from -= amount;
            if (from < to)
            {
                return to;
            }
        }

        return from;
    }

    /// <summary>
    /// Disabling clears every timer, the fire flag and the live fireworks, and sets the player back
    /// to PlayAction, so re-enabling starts clean.
    /// </summary>
    private void OnDisable()
    {
        CancelInvoke();
        PlayerPrefsKey.IsPlayFire = false;
        if (PlayerControl)
        {
            PlayerControl.repeatSet.currentState = RepeatStateMachine.AnimalsStates.PlayAction;
        }
        if (FirePos)
        {
            DeleteOld();
        }
    }

    /// <summary>
    /// Runs on its timer or early through ActionCall. It leaves the firework objects under FirePos
    /// in place.
    /// </summary>
    void DelayDelete()
    {
        PlayerPrefsKey.IsPlayFire = false;
        ButtonMask.fillAmount = 0;
        if (PlayerControl == null)
        {
            PlayerControl = transform.parent.GetComponentInChildren<PlayerAniController>();
            PlayerControl.MoveComplete += ActionCall;
        }
        PlayerControl.repeatSet.currentState = RepeatStateMachine.AnimalsStates.PlayAction;
    }

    /// <summary>
    /// Places the Christmas props at fixed local positions and puts the snowman on the PlayerAni
    /// layer. For particular application identifiers some defaults are then replaced. For two
    /// identifiers the snowman also turns to a different angle and goes back to the Default layer.
    /// </summary>
    public void SetItemsPos()
    {
        ChristmasTree.localPosition = new Vector3(-1.84f, 0.05f, -86.79f);
        SnowMan.localPosition = new Vector3(2.903f, 0.11f, -86.4f);
        Lantern.localPosition = new Vector3(2.7241f, 0.0f, -95.837f);
        SnowBox.localPosition = new Vector3(16.69f, 0.01f, 1.056f);
        Vector3 vec = SnowMan.localRotation.eulerAngles;
        SnowMan.localRotation = Quaternion.Euler(new Vector3(vec.x, -35.8f, vec.z));
        SnowMan.gameObject.layer = LayerMask.NameToLayer("PlayerAni");
        NGUITools.SetChildLayer(SnowMan, LayerMask.NameToLayer("PlayerAni"));
        if (Application.identifier.CompareTo("com.lily.times.cat3.all") == 0)
        {
            ChristmasTree.localPosition = new Vector3(-1.29f, 0.05f, -89.89f);
        }
        if (Application.identifier.CompareTo("com.lily.times.basset2.all") == 0)
        {
            SnowMan.localPosition = new Vector3(4.19f, 0.11f, -91.78f);
            SnowBox.localPosition = new Vector3(17.31f, 0.01f, -3.51f);
        }
        if (Application.identifier.CompareTo("com.lily.times.puppychick.all") == 0)
        {
            ChristmasTree.localPosition = new Vector3(-2.62f, 0.11f, -90.97f);
            SnowBox.localPosition = new Vector3(15.79f, 0.01f, -0.29f);
        }
        if (Application.identifier.CompareTo("com.lily.talking.parrot") == 0 || Application.identifier.CompareTo("com.lily.times.tweenshusky.all") == 0)
        {
            ChristmasTree.localPosition = new Vector3(2.92f, 0.05f, -100.74f);
            SnowMan.localPosition = new Vector3(-2.51f, 0.11f, -103.97f);
            Lantern.localPosition = new Vector3(-4.6f, 0.3f, -106.4f);
            SnowBox.localPosition = new Vector3(16.33f, 0.01f, 5.46f);
            Vector3 vec2 = SnowMan.localRotation.eulerAngles;
            SnowMan.localRotation = Quaternion.Euler(new Vector3(vec2.x, 12, vec2.z));
            SnowMan.gameObject.layer = LayerMask.NameToLayer("Default");
            NGUITools.SetChildLayer(SnowMan, LayerMask.NameToLayer("Default"));
        }
    }
}
