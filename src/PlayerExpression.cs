/*
 * Fades facial blend shapes in and out on a skinned mesh. ExpressionCall starts a linear fade-in
 * of one shape toward its target weight, while a separate fade-out slot brings an earlier shape to
 * zero, so two shapes can blend at once. Update advances both fades each frame. The controller's
 * move, touch and listen events, and EndCall, start a fade-out of the current shape. expressTime
 * and expressPersent are indexed by blend shape index, so they must cover every index used.
 */
using UnityEngine;

public class PlayerExpression : MonoBehaviour
{

    public PlayerAniController playerControl;
    public Animator PlayerAni;
    public SkinnedMeshRenderer MeshRender;  //模型Render
    [Header("IsExpressionState")]
    public bool IsExpressionState;          //设置值
    public bool IsClose;
    private float currentTime;              //最大时间
    public float[] expressTime;				//过渡时间
    public float[] expressPersent;          //比例
    private float addTime;                  //已经过去的时间
    private float exprePercent;            //百分比
    public int CurrentRender;

    //渐渐消失
    private float exprefullClose;                	//开始比例
    private float currentTimeClose;             	//最大时间
    private float addTimeClose;                    	//已经过去的时间
    private float exprePercentClose;                //百分比
    public int RenderClose;             			//渐渐消失

    private void Start()
    {
        playerControl.MoveComplete += Handle;
        playerControl.TouchCall += Handle;
        playerControl.ListenCall += HandleSound;
        playerControl.MoveCall += Handle;
    }

    private void OnEnable()
    {
        IsExpressionState = false;
        MeshRender.SetBlendShapeWeight(CurrentRender, 0f);
    }

    void Update()
    {
        if (IsExpressionState)
        { //满足条件
            addTime += Time.deltaTime;
            // The weight grows linearly. For example, a target of 80 over 0.5 s gives 40 at 0.25
            // s, and the final frame clamps the weight to 80.
            exprePercent = (expressPersent[CurrentRender] * addTime) / currentTime;
            MeshRender.SetBlendShapeWeight(CurrentRender, exprePercent);
            if (exprePercent >= expressPersent[CurrentRender])
            {
                MeshRender.SetBlendShapeWeight(CurrentRender, expressPersent[CurrentRender]);
                IsExpressionState = false;
            }
        }

        if (IsClose)
        {
            addTimeClose += Time.deltaTime;
            // The weight drops linearly from its value at the start of the fade. For example, 60
            // over 0.3 s gives 30 at 0.15 s.
            exprePercentClose = exprefullClose - ((exprefullClose) * addTimeClose) / currentTimeClose;
            MeshRender.SetBlendShapeWeight(RenderClose, exprePercentClose);
            if (exprePercentClose <= 0f)
            {
                MeshRender.SetBlendShapeWeight(RenderClose, 0f);
                IsClose = false;
            }
        }
    }

    void Handle(object sender, int e)
    {
        // A fade-out already in progress is not restarted.
        if (IsClose)
            return;
        IsExpressionState = false;
        RenderClose = CurrentRender;
        exprefullClose = MeshRender.GetBlendShapeWeight(RenderClose);
        addTimeClose = 0f;
        currentTimeClose = expressTime[RenderClose];
        IsClose = true;
    }

    void HandleSound(object sender, int e)
    {
        if (IsClose)
            return;
        // Listen events 1 and 3 leave the expression as it is.
        if (e == 1 || e == 3)
        {
            return;
        }
        else
        {
            IsExpressionState = false;
            RenderClose = CurrentRender;
            exprefullClose = MeshRender.GetBlendShapeWeight(RenderClose);
            addTimeClose = 0f;
            currentTimeClose = expressTime[RenderClose];
            IsClose = true;
        }
    }
    /// <summary>
    /// 开口 闭口表情切换
    /// </summary>
    /// <param name="index">Index.</param>
    public void ExpressionCall(int index)
    {
        // Ignores a request for the shape that is already fading in or already at full weight 100.
        if (IsExpressionState && index == CurrentRender)
            return;
        if (index == CurrentRender && MeshRender.GetBlendShapeWeight(CurrentRender) == 100f)
        {
            return;
        }


        // A different shape that is still fading out is zeroed, because the fade-out slot is about
        // to be reused or dropped.
        if (IsClose && RenderClose != CurrentRender)
        {
            MeshRender.SetBlendShapeWeight(RenderClose, 0f);
        }

        // A shape that is still fading in is handed to the fade-out slot from its current weight.
        // A shape that is not fading in is zeroed at once, and any running fade-out is stopped.
        if (IsExpressionState)
        {
            RenderClose = CurrentRender;
            exprefullClose = MeshRender.GetBlendShapeWeight(RenderClose);
            addTimeClose = 0f;
            currentTimeClose = expressTime[RenderClose];
            IsClose = true;
        }
        else
        {
            IsClose = false;
            MeshRender.SetBlendShapeWeight(CurrentRender, 0f);
        }

        CurrentRender = index;
        addTime = 0f;
        currentTime = expressTime[index];
        IsExpressionState = true;
    }

    public void EndCall(int index)
    {
        // An index of -1 uses the current shape's own time. Any other index only supplies the
        // duration, because the shape that fades is always CurrentRender.
        if (index == -1)
        {
            currentTimeClose = expressTime[CurrentRender];
        }
        else
        {
            currentTimeClose = expressTime[index];
        }
        if (IsClose && CurrentRender != RenderClose)
        {
            MeshRender.SetBlendShapeWeight(RenderClose, 0f);
        }

        // Unlike Handle, this restarts the fade even if one is already running.
        IsExpressionState = false;
        IsClose = true;
        RenderClose = CurrentRender;
        exprefullClose = MeshRender.GetBlendShapeWeight(RenderClose);
        addTimeClose = 0f;
    }

    void OnDestroy()
    {
        if (playerControl != null)
        {
            playerControl.MoveComplete -= Handle;
            playerControl.TouchCall -= Handle;
            playerControl.ListenCall -= HandleSound;
            playerControl.MoveCall -= Handle;
        }
    }
}
