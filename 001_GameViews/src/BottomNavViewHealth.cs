/*
 * Shows the player's health as a number on a bottom-bar image and tints the image while the number
 * animates. Health events feed ChangeHealth or SetHealth, which start a FloatTween. Update
 * advances the tween each frame and writes its rounded value to the text. While tweening, it
 * compares the tween's start and target to pick the lose or gain colour, and GetColor flashes or
 * pulses that colour against the default using flashTimer.
 */
using UnityEngine;
using UnityEngine.UI;
using GameData;
using Game.Player;

public class BottomNavViewHealth : MonoBehaviour
{


    public Image backgroundImage;
    public Text healthText;

    public Color gainHealthBackgroundColor = Color.blue;
    public Color loseHealthBackgroundColor = Color.red;
    public Color defaultHealthBackgroundColor = Color.black;

    public float flashTime = 0.2f;

    public FloatTween healthTween;

    public float tweenTime = 0.4f;


    float flashTimer = 0.0f;

    public HealthFlashMode flashMode;

    public enum HealthFlashMode
    {
        Flash, Pulse
    }


    /// <summary>
    /// Seeds the tween with the current health so the first frame shows it without animating. With
    /// no player the value is zero and the text is blanked, though Update rewrites it from the
    /// tween.
    /// </summary>
    void Awake()
    {
		healthTween = new FloatTween();

        if (Static.player == null)
        {
            healthTween.currentValue = 0.0f;
            healthText.text = string.Empty;
        }
        else
        {
        	healthTween.currentValue = Static.player.health;
        }

        SetupGameEvents();
    }

    void OnDestroy()
    {
        _eventHelper.RemoveAllListeners();
    }

    /// <summary>
    /// Initialised at declaration, so it already exists when Awake calls SetupGameEvents; OnDestroy
    /// detaches everything added through it.
    /// </summary>
    DynamicEventHelper _eventHelper = new DynamicEventHelper();

    void SetupGameEvents()
	{
		_eventHelper.AddListener("PlayerHealthChangedTo", (object source, DynamicEvent.Args data) =>
		                         {
			// The payload's "health" is unboxed as int before widening to float, so the event must
			// carry an int.
			ChangeHealth((int)data.data["health"]);
		});
		
		_eventHelper.AddListener("PlayerCreated", (object source, DynamicEvent.Args data) =>
		                         {
			// A newly created player snaps the display with a zero-length tween rather than going
			// through ChangeHealth.
			SetHealth(player.health);
		});
	}

    // Update is called once per frame
    void Update()
    {
        healthTween.Loop();

        if (healthTween.tweening)
        {
            // A falling value, e.g. start 10 and target 7, counts as a loss; equal or rising
            // values take the gain colour.
            if (healthTween.startValue > healthTween.targetValue)
            {
                //lose
                backgroundImage.color = GetColor(flashMode, loseHealthBackgroundColor, defaultHealthBackgroundColor, flashTimer, flashTime);
            }

            else
            {
                //gain
                backgroundImage.color = GetColor(flashMode, gainHealthBackgroundColor, defaultHealthBackgroundColor, flashTimer, flashTime);
            }

            flashTimer += Time.deltaTime;
        }

        else
        {
            backgroundImage.color = defaultHealthBackgroundColor;
        }

        healthText.text = healthTween.currentValue.RoundToInt().ToString();
    }

    Color GetColor(HealthFlashMode flashMode, Color a, Color b, float flashTimer, float flashTime)
    {
        if (flashMode == HealthFlashMode.Flash)
        {
			return GetFlashingColor(a, b, flashTimer, flashTime);
        }

        else if (flashMode == HealthFlashMode.Pulse)
        {
            return GetPulsingColor(a, b, flashTimer, flashTime);
        }

        else return Color.green;
    }

    Color GetFlashingColor(Color a, Color b, float flashTimer, float flashTime)
    {
        // Switches colour every half flashTime: with flashTime 0.2, timer 0.05 gives 0 (a), 0.15
        // gives 1 (b) and 0.25 gives 2 (a again).
        return Mathf.FloorToInt((flashTimer) / (flashTime * 0.5f)) % 2 == 0 ? a : b;
    }

    Color GetPulsingColor(Color a, Color b, float flashTimer, float flashTime)
    {
        // A phase in [0,1) that repeats every flashTime: timer 0.3 with flashTime 0.2 gives 1.5 %
        // 1 = 0.5.
        float x = (flashTimer / flashTime) % 1.0f;

        return Color.Lerp(a, b, AnimationCurveX.bellCurve.Evaluate(x));
    }

    void ChangeHealth(float health)
    {
        // Ignores unchanged values, so a repeated event does not restart the flash cycle.
        if (health == healthTween.currentValue) return;

        flashTimer = 0.0f;

        healthTween.Tween(health, tweenTime);
    }

    void SetHealth(float health)
    {
        healthTween.Tween(health, 0.0f);
    }

    static Game.Player.IPlayer player
    {
        get
        {
            return GameData.Static.player;
        }
    }


}
