/*
 * Renders one scroll-view row of level cells and drives its scroll animation. UpdateContent fills
 * the row's cell controllers, picks a decoration, toggles an ad icon and marks the final row.
 * UpdatePosition seeks the paused Scroll animation to the row's position, and OnEnable repeats the
 * last position.
 */
using System.Collections.Generic;
using System.Linq;
using FancyScrollView;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class LevelCellGroupController : FancyScrollViewCell<LevelCellGroup, LevelContext>
{
    static class AnimatorHash
    {
        public static readonly int Scroll = Animator.StringToHash("Scroll");
    }


    public Animator animator;

    [SerializeField] GameObject AdIcon;

    [SerializeField] Image cpImage;
    [SerializeField] Button cpButton;

    float currentPosition = 0;

    private string cpUrl = null;
    void Awake()
    {
        // The festival button in each row opens the festival level select scene.
        cpButton.OnClickAsObservable()
        .Subscribe(_ =>
        {
            GameManager.EnterFestivalLevelSelectScene();
        })
        .AddTo(this);
    }

    public List<LevelCellController> LevelCellControllers;
    public List<Transform> Decorates;

    public Transform BottomDecorate;

    public Transform Line;

    public override void UpdateContent(LevelCellGroup itemData)
    {
        // Controllers beyond the row's cell count are hidden, so a short last row shows fewer
        // cells.
        for (var i = 0; i < LevelCellControllers.Count; i++)
        {
            if (i < itemData.Cells.Count)
            {
                LevelCellControllers[i].SetCell(itemData.Cells[i]);
                LevelCellControllers[i].gameObject.SetActive(true);
            }
            else
            {
                LevelCellControllers[i].gameObject.SetActive(false);
            }
        }

        foreach (var decorate in Decorates)
        {
            decorate.gameObject.SetActive(false);
        }
        // The decoration changes every ten levels and cycles: a row starting at level 21 with
        // three decorates uses (21/10)%3 = 2.
        Decorates[(itemData.Cells[0].Level / 10 ) % Decorates.Count].gameObject.SetActive(true);
        // The ad icon is shown unless IsSPLevelUnlocked returns true for the row's last level
        // minus one.
        AdIcon.SetActive(!GameManager.IsSPLevelUnlocked(itemData.Cells.Last().Level - 1));

        BottomDecorate.gameObject.SetActive(false);
        Line.gameObject.SetActive(true);
        // The row whose last level equals the total level count is the final row, so it shows the
        // bottom decoration instead of the connecting line.
        if(itemData.Cells.Last().Level == GameManager.CurrentLevelClearState.Count)
        {
            BottomDecorate.gameObject.SetActive(true);
            Line.gameObject.SetActive(false);
        }
    }

    public override void UpdatePosition(float position)
    {
        currentPosition = position; if (animator.isActiveAndEnabled)
        {
            animator.Play(AnimatorHash.Scroll, -1, position);
        }

        // Speed stays zero, so the animation only moves when a position is set.
        animator.speed = 0;
    }

    // GameObject が非アクティブになると Animator がリセットされてしまうため
    // 現在位置から再生できるようにしておきます
    void OnEnable() => UpdatePosition(currentPosition);
}
