using UnityEngine;

/// <summary>
/// The ball of CanShowReaction's mini-game. A round lasts MoveTime seconds; each tap on the ball
/// is a hit, and FullHits hits give the full reward share of 1.
/// </summary>
public class MoveItemRabbitBall : MonoBehaviour
{
    public static MoveItemRabbitBall Instance;

    public CanShowReaction ShowReaction;
    public float MoveTime = 10f;
    public int FullHits = 10;

    [HideInInspector]
    public bool IsMove;

    private float endTime;
    private int hits;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// A round may start only while the ball is in the scene.
    /// </summary>
    public bool IsCanMove()
    {
        return gameObject.activeInHierarchy;
    }

    public void StartMove()
    {
        hits = 0;
        endTime = Time.time + MoveTime;
        IsMove = true;
    }

    void Update()
    {
        if (!IsMove)
            return;
        float timeLeft = Mathf.Max(0f, endTime - Time.time);
        ShowReaction.SetProgress(timeLeft / MoveTime);
        if (timeLeft <= 0f)
        {
            IsMove = false;
            ShowReaction.HideProgress();
            ShowReaction.MoveItemEnd();
            ShowReaction.ShowRewardEffect(RewardShare(), UIOutDoor.instance.playerSet);
        }
    }

    void OnMouseDown()
    {
        if (!IsMove)
            return;
        hits++;
        ShowReaction.SetRewardProgress(RewardShare());
    }

    float RewardShare()
    {
        return Mathf.Min(1f, hits * 1f / FullHits);
    }
}
