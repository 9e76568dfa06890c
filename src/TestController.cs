/*
 * Sets up a test scene. Once State.isReadyPromise resolves, it binds a current level with an empty
 * lose condition and an outcome with two stars lit. Two buttons open the win popup or hide all
 * popups, and four push a 2D rigidbody with impulses.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestController : MonoBehaviour
{

    public Button up;
    public Button down;
    public Button left;
    public Button right;

    public Rigidbody2D rb;

    public float force = 0.3f;

    public Button openWin;
    public Button closeWin;

    private void Start() {
        openWin.onClick.AddListener(OpenWin);
        closeWin.onClick.AddListener(CloseWin);
        up.onClick.AddListener(Up);
        down.onClick.AddListener(Down);
        left.onClick.AddListener(Left);
        right.onClick.AddListener(Right);

        State.isReadyPromise.Done(res => {
            CurrentLevelCtxHolder.Ctx.Bind(new CurrentLevelModel(new LevelModel { loseCond = new LoseCondModel() }));
            CurrentLevelModel.i.level.levelOutcome = new LevelOutcomeModel();
            CurrentLevelModel.i.level.levelOutcome.star1Lit = true;
            CurrentLevelModel.i.level.levelOutcome.star2Lit = true;
        });
    }

    private void OpenWin() {
        Nav.ShowPopup(Popups.WIN);
    }
    private void CloseWin() {
        Nav.HidePopups();
    }

    private void Up() {
        // Each press applies an impulse of 10 × force along one axis, which is 3 units at the
        // default 0.3.
        rb.AddForce(new Vector2(0, 10 * force), ForceMode2D.Impulse);
    }
    private void Down() {
        rb.AddForce(new Vector2(0, -10 * force), ForceMode2D.Impulse);
    }
    private void Left() {
        rb.AddForce(new Vector2(-10 * force, 0), ForceMode2D.Impulse);
    }
    private void Right() {
        rb.AddForce(new Vector2(10 * force, 0), ForceMode2D.Impulse);
    }
}
