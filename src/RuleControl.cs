/*
 * Scene flow controller polled every frame: it updates the battery image from player energy,
 * starts the first event once the switch box is activated, and after its talk ends shows a
 * caption, frees the player, enables energy and starts the companion walking. When the player is
 * killed it freezes movement, plays the crash sound once, stops the music and loads the game-over
 * scene gameOverLength seconds later. OnGUI prints the energy percentage and, after a delay, a
 * Game Over label.
 */
using UnityEngine;
using UnityEngine.UI;

public class RuleControl : MonoBehaviour
{
    private enum Mode
    {
        NONE,
        EVENT1,
        NONE2
    }

    public float gameOverLength = 3.2f;
    public string gameOverSceneName = "";
    public float gameOverStrViewStart = 0.8f;

    public PlayerMain playerMain;
    public MiyamoriMain miyamoriMain;
    public RecierverTestBox switichEvent1;
    public Talk eventTalk1;
    public Teropp teropp1;
    public DenchiImage denchiImage;

    public AudioSource gameOverSource;
    public AudioSource gushaSound;
    public AudioSource stageBGM;

    float gameOverTime;
    Mode mode = Mode.NONE;
    bool doDeath = false;

    void Start()
    {
        denchiImage.gameObject.active = false;
    }

    void Update()
    {

        if (playerMain.IsKilled())
        {
            playerMain.MoveStop();
        }

        denchiImage.SetFill(playerMain.GetEnargy());

        if (mode == Mode.NONE)
        {
            // Runs every frame in NONE, keeping the companion's follower enabled with walking
            // disarmed until the event begins.
            miyamoriMain.EndWalkStart();
        }

        if (switichEvent1.OnceHitted() && mode == Mode.NONE)
        {
            mode = Mode.EVENT1;
            eventTalk1.StartTalk();
            playerMain.MoveStop();
            miyamoriMain.StartAnimation();
        }
        if (mode == Mode.EVENT1 && eventTalk1.IsEnd())
        {
            mode = Mode.NONE2;
            teropp1.StartTeropp();
            playerMain.MoveStart();
            playerMain.SetEnargy();
            miyamoriMain.EndAnimation();
            denchiImage.gameObject.active = true;
        }

        if (playerMain.IsKilled())
        {
            if (doDeath== false)
            {
                gushaSound.Play();
                stageBGM.Stop();
            }
            doDeath = true;

            // gameOverTime starts at 0, so the first killed frame records the current time and
            // later frames measure from it.
            if (gameOverTime < 0.0001)
            {
                gameOverTime = Time.time;
            }


            if (Time.time - gameOverTime > gameOverLength)
            {
                Application.LoadLevel(gameOverSceneName);
            }
        }
    }

    void OnGUI()
    {
        if (playerMain.HasEnargy())
        {
            float energy = playerMain.GetEnargy();
            // The cast truncates, e.g. energy 0.456 shows 45%.
            GUI.Label(new Rect(Screen.width - 100, Screen.height - 100, 100, 100), "" + (int)(energy * 100) + "%");
        }
        if (playerMain.IsKilled() && (Time.time - gameOverTime > gameOverStrViewStart))
        {
            GUI.Label(new Rect(100, 100, 200, 200), "Game Over");
        }
    }

}
