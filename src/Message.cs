/*
 * Represents one timed on-screen notification. It holds the text, an icon, an optional camera
 * target or click callback, and flag bits that set its lifetime, sound and blinking. Every
 * constructor ends in init, which picks the lifetime from the flags and starts the countdown.
 * update takes each elapsed time step and returns true once the countdown reaches zero.
 * getRenderOffset and getFlashing derive the slide-in, slide-out and pulse animations from the
 * same countdown. onClick and dismiss shorten the countdown to its final half second, so the
 * slide-out still plays.
 */
using UnityEngine;

namespace Planetbase
{
public class Message
{
    public const float DefaultTime = 10.0f;
    public const float ImportantTime = 25.0f;
    public const float HintTime = 50.0f;
    /// <summary>
    /// Bit flags combined with |, tested one bit at a time by hasFlag. FlagHint and FlagImportant
    /// lengthen the lifetime, while FlagWarning and FlagPowerDown choose the sound.
    /// </summary>
    public const int FlagWarning = 1 << 0;
    public const int FlagPowerDown = 1 << 1;
    public const int FlagImportant = 1 << 2;
    public const int FlagHint = 1 << 3;

    /// <summary>
    /// Flag shorthands: Low is a warning (10 s, alert sound), and High is a warning that is also
    /// important (25 s, plus blinking).
    /// </summary>
    public enum Importance
    {
        Low = FlagWarning,
        High = FlagWarning | FlagImportant
    }

    private Vector3 mTargetPosition = Vector3.zero;
    private Texture2D mIcon;
    private Selectable mTargetSelectable;
    private Texture2D mTargetIcon;
    private string mDescription;
    /// <summary>
    /// Starts at 1; above 1, getDescription appends the count, e.g. a count of 3 adds " (x3)".
    /// </summary>
    private int mCondensationCount = 1;
    private float mTimeLeft;
    private float mTotalTime;
    private int mFlags;
    private GuiDefinitions.Callback mCallback;
    private object mParameter;
    private Message mCondensedMessage;

    // Common messages
    public static Message StructuresBuilt;
    public static Message ComponentsBuilt;
    public static Message StructuresNoPower;
    public static Message StructuresNoWater;
    public static Message StructuresNoOxygen;
    public static Message Intruders;
    public static Message IntrudersKilled;
    public static Message DeathGeneric;
    public static Message DeathOxygen;
    public static Message DeathStarvation;
    public static Message DeathDehydration;
    public static Message DeathBot;

    /// <summary>
    /// targetSelectable must be non-null, because its icon and position are read at once. The
    /// stored position is the fallback once the target is destroyed. A null icon is replaced by the
    /// generic alert icon.
    /// </summary>
    public Message(string description, Texture2D icon, Selectable targetSelectable, int flags = 0)
    {
        mDescription = description;
        mTargetSelectable = targetSelectable;
        mIcon = icon;
        if (mIcon == null)
        {
            mIcon = ResourceList.StaticIcons.MessageAlert;
        }
        mTargetIcon = targetSelectable.getIcon();
        mTargetPosition = targetSelectable.getPosition();
        mFlags = flags;
        init();
    }

    /// <summary>
    /// Fixed-position target without a selectable; a zero position means onClick does not scroll.
    /// </summary>
    public Message(string description, Texture2D icon, Texture2D targetIcon, Vector3 targetPosition, int flags = 0)
    {
        mDescription = description;
        mTargetSelectable = null;
        mIcon = icon;
        mTargetIcon = targetIcon;
        mTargetPosition = targetPosition;
        mFlags = flags;
        init();
    }

    /// <summary>
    /// No target and no callback, so the position stays zero and a left click only dismisses.
    /// </summary>
    public Message(string description, Texture2D icon, int flags)
    {
        mDescription = description;
        mTargetSelectable = null;
        mIcon = icon;
        mFlags = flags;
        init();
    }

    public Message(string description, Texture2D icon, Importance importance) : this(description, icon, (int)importance)
    {
    }

    /// <summary>
    /// A left click calls callback with parameter, and the callback takes precedence over
    /// scrolling.
    /// </summary>
    public Message(string description, Texture2D icon, GuiDefinitions.Callback callback, object parameter, int flags = 0)
    {
        mDescription = description;
        mTargetSelectable = null;
        mIcon = icon;
        mTargetIcon = null;
        mCallback = callback;
        mParameter = parameter;
        mFlags = flags;
        init();
    }

    public Message(string description, int flags = 0)
    {
        mDescription = description;
        mIcon = ResourceList.StaticIcons.MessageAlert;
        mFlags = flags;
        init();
    }

    /// <summary>
    /// Builds the shared common messages before the class is first used; StringList and
    /// ResourceList.StaticIcons must already be usable at that point.
    /// </summary>
    static Message()
    {
        initStrings();
    }

    public bool hasFlag(int flag)
    {
        return (mFlags & flag) != 0;
    }

    /// <summary>
    /// Lifetime priority is hint (50 s), then important (25 s), then default (10 s); e.g. FlagHint
    /// | FlagImportant gives 50 s. Calling init again restarts the countdown.
    /// </summary>
    public void init()
    {
        if (hasFlag(FlagHint))
        {
            mTotalTime = HintTime;
        }
        else if (hasFlag(FlagImportant))
        {
            mTotalTime = ImportantTime;
        }
        else
        {
            mTotalTime = DefaultTime;
        }
        mTimeLeft = mTotalTime;
    }

    public Texture2D getIcon()
    {
        return mIcon;
    }

    public Texture2D getTargetIcon()
    {
        return mTargetIcon;
    }

    /// <summary>
    /// Follows a live target; once the target is destroyed, the position stored at construction or
    /// by setTargetPosition is returned instead.
    /// </summary>
    public Vector3 getTargetPosition()
    {
        if (mTargetSelectable != null && !mTargetSelectable.isDestroyed())
        {
            return mTargetSelectable.getPosition();
        }
        return mTargetPosition;
    }

    public string getDescription()
    {
        if (mCondensationCount > 1)
        {
            return mDescription + " (x" + mCondensationCount + ")";
        }
        return mDescription;
    }

    /// <summary>
    /// Plays the sound only on the step whose countdown crosses half a second after the start. E.g.
    /// with 10 s total, going from 9.6 to 9.4 crosses 9.5, while a later step starting below 9.5
    /// plays nothing. Sound priority is warning, then power-down, then plain.
    /// </summary>
    public bool update(float timeStep)
    {
        float oldTimeLeft = mTimeLeft;
        mTimeLeft -= timeStep;

        if (oldTimeLeft > mTotalTime - 0.5f && mTimeLeft <= mTotalTime - 0.5f)
        {
            if (hasFlag(FlagWarning))
            {
                AudioPlayer.getInstance().play(SoundList.getInstance().MessageAlert);
            }
            else if (hasFlag(FlagPowerDown))
            {
                AudioPlayer.getInstance().play(SoundList.getInstance().MessagePowerDown);
            }
            else
            {
                AudioPlayer.getInstance().play(SoundList.getInstance().Message);
            }
        }

        // Message expires quickly when target is destroyed
        if (mTargetSelectable != null && mTargetSelectable.isDestroyed() && mTimeLeft > 1.0f)
        {
            // Clamped to 1 s rather than zero, so the half-second slide-out in getRenderOffset
            // still runs.
            mTimeLeft = 1.0f;
        }

        // The countdown may end slightly negative on the last step.
        return mTimeLeft <= 0.0f;
    }

    /// <summary>
    /// Returns 0 when fully shown and 1 when fully off-screen. In the last half second it ramps
    /// from 0 to 1, e.g. 0.25 s left gives 0.5. In the first half second it ramps from 1 to 0, e.g.
    /// 10 s total with 9.75 left gives 2 × 0.25 = 0.5.
    /// </summary>
    public float getRenderOffset()
    {
        if (mTimeLeft < 0.5f)
        {
            return 1.0f - mTimeLeft * 2.0f;
        }
        if (mTimeLeft > mTotalTime - 0.5f)
        {
            return 2.0f * (mTimeLeft - (mTotalTime - 0.5f));
        }
        return 0.0f;
    }

    public float getTimeElapsed()
    {
        return mTotalTime - mTimeLeft;
    }

    public float getFlashing()
    {
        float flashingStart = mTotalTime - 0.5f;
        float flashingEnd = mTotalTime - 0.75f;

        if (mTimeLeft < flashingStart && mTimeLeft > flashingEnd)
        {
            // Triangular pulse between 0.5 and 0.75 s after the start. With 10 s total the window
            // is 9.25 to 9.5 s left, and 9.375 left gives factor 0.5, which is a peak of 1.
            float factor = (mTimeLeft - flashingEnd) / (flashingStart - flashingEnd);
            return 1.0f - Mathf.Abs(factor - 0.5f) * 2.0f;
        }

        // Important messages blink every other second
        if (hasFlag(FlagImportant) && Mathf.RoundToInt(mTimeLeft) % 2 == 0)
        {
            // Rounding decides the phase, e.g. 23.6 rounds to 24 and gives 1, while 24.6 rounds to
            // 25 and gives 0.
            return 1.0f;
        }

        return 0.0f;
    }

    public Selectable getTargetSelectable()
    {
        return mTargetSelectable;
    }

    public float getTimeLeft()
    {
        return mTimeLeft;
    }
	
    public void dismiss()
    {
        // Leaves just the slide-out half second; a countdown already shorter than that is left
        // alone.
        if (mTimeLeft > 0.5f)
        {
            mTimeLeft = 0.5f;
        }
    }

    /// <summary>
    /// Only button 0 acts, and a callback takes precedence over scrolling. Scrolling requires a
    /// nonzero stored position but then goes to the live target position. A click on any button
    /// dismisses.
    /// </summary>
    public void onClick(int button)
    {
        if (button == 0)
        {
            if (mCallback != null)
            {
                mCallback(mParameter);
            }
            else if (mTargetPosition != Vector3.zero)
            {
                CameraManager.getInstance().scrollToPosition(getTargetPosition());
            }
        }

        dismiss();
    }

    public void setTargetIcon(Texture2D targetIcon)
    {
        mTargetIcon = targetIcon;
    }

    public void setCondensedMessage(Message condensedMessage)
    {
        mCondensedMessage = condensedMessage;
    }

    public Message getCondensedMessage()
    {
        return mCondensedMessage;
    }

    public void setTargetPosition(Vector3 targetPosition)
    {
        mTargetPosition = targetPosition;
    }

    public void setCondensationCount(int condensationCount)
    {
        mCondensationCount = condensationCount;
    }

    public int getCondensationCount()
    {
        return mCondensationCount;
    }

    /// <summary>
    /// Most shared messages have no target. IntrudersKilled and DeathGeneric carry a target icon
    /// but a zero position, so clicking them does not scroll. StructuresNoPower uses the power-down
    /// sound.
    /// </summary>
    public static void initStrings()
    {
        StructuresBuilt = new Message(StringList.get("message_structures_completed"), ResourceList.StaticIcons.BuildInterior, 0);
        ComponentsBuilt = new Message(StringList.get("message_components_completed"), ResourceList.StaticIcons.BuildInterior, 0);
        StructuresNoPower = new Message(StringList.get("message_structures_no_power"), ResourceList.StaticIcons.PowerConsumption, Message.FlagPowerDown);
        StructuresNoWater = new Message(StringList.get("message_structures_no_water"), ResourceList.StaticIcons.WaterConsumption, Message.FlagWarning);
        StructuresNoOxygen = new Message(StringList.get("message_structures_no_oxygen"), ResourceList.StaticIcons.OxygenConsumption, Message.FlagWarning);
        Intruders = new Message(StringList.get("message_intruders"), ResourceList.StaticIcons.Intruder, 0);
        IntrudersKilled = new Message(StringList.get("message_intruders_killed"), ResourceList.StaticIcons.Death, ResourceList.StaticIcons.Intruder, Vector3.zero);
        DeathGeneric = new Message(StringList.get("message_colonists_died"), ResourceList.StaticIcons.Death, ResourceList.StaticIcons.Male, Vector3.zero);
        DeathOxygen = new Message(StringList.get("message_colonists_died_oxygen"), ResourceList.StaticIcons.Death, 0);
        DeathStarvation = new Message(StringList.get("message_colonists_died_starvation"), ResourceList.StaticIcons.Death, 0);
        DeathDehydration = new Message(StringList.get("message_colonists_died_dehydration"), ResourceList.StaticIcons.Death, 0);
        DeathBot = new Message(StringList.get("message_bots_died"), ResourceList.StaticIcons.Condition, 0);
    }
}
}
