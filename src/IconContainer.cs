/*
 * Holds the UI icon textures as serializable public fields, so they can be assigned in the Unity
 * inspector, and converts them into their display form. process reads those assigned textures and
 * replaces most fields with the result of Util.applyColor. Some fields use the default coloring,
 * and others use an explicit severity or low-UI color. Because process reads the assigned
 * textures, it has to run after they are set. Two icons, Intruder and Unoperated, are hidden from
 * the inspector and are built inside process from other fields. MessageAlert and Meteor are not
 * touched by process and keep the textures they were given.
 */
using System;
using UnityEngine;

namespace Planetbase
{
[Serializable]
public class IconContainer
{
    public Texture2D MessageAlert;
    public Texture2D SlowProduction;
    public Texture2D FastProduction;
    public Texture2D Quicksave;
    public Texture2D Menu;
    public Texture2D Wind;
    public Texture2D Camera;
    public Texture2D PowerGeneration;
    public Texture2D PowerConsumption;
    public Texture2D WaterGeneration;
    public Texture2D WaterConsumption;
    public Texture2D OxygenGeneration;
    public Texture2D OxygenConsumption;
    public Texture2D RenderTopsOn;
    public Texture2D RenderTopsOff;
    public Texture2D Stats;
    public Texture2D Build;
    public Texture2D BuildExterior;
    public Texture2D BuildInterior;
    public Texture2D Cancel;
    public Texture2D Back;
    public Texture2D Connection;
    public Texture2D Recycle;
    public Texture2D Edit;
    public Texture2D Grids;
    public Texture2D WaterGrid;
    public Texture2D Prestige;
    public Texture2D Welfare;
    public Texture2D PowerStorage;
    public Texture2D Speed;
    public Texture2D Faster;
    public Texture2D Slower;
    public Texture2D Disable;
    public Texture2D Enable;
    public Texture2D Lock;
    public Texture2D Unlock;
    public Texture2D PriorityUp;
    public Texture2D PriorityDown;
    public Texture2D PowerGrid;
    public Texture2D Debug;
    public Texture2D Help;
    public Texture2D DeadEnd;
    public Texture2D BaseManagement;
    public Texture2D Security;
    public Texture2D LandingPermissions;
    public Texture2D Milestone;
    public Texture2D Tech;
    public Texture2D Trade;
    public Texture2D Meteor;
    public Texture2D Charts;
    public Texture2D Day;
    public Texture2D Night;
    public Texture2D EvolutionUp;
    public Texture2D EvolutionDown;
    public Texture2D Bot;
    public Texture2D Male;
    public Texture2D Female;
    public Texture2D Visitor;
    public Texture2D Death;
    public Texture2D Reload;

    /// <summary>
    /// Filled only by process, from the Visitor texture tinted with severity color 2, so nothing
    /// has to be assigned to it in the inspector.
    /// </summary>
    [HideInInspector]
    public Texture2D Intruder;

    /// <summary>
    /// Filled only by process, from the Male texture tinted with severity color 0.
    /// </summary>
    [HideInInspector]
    public Texture2D Unoperated;

    public Texture2D Oxygen;
    public Texture2D Water;
    public Texture2D Health;
    public Texture2D Condition;
    public Texture2D Sleep;
    public Texture2D Morale;
    public Texture2D Food;

    /// <summary>
    /// Each call's result replaces the source texture in the same field, so every field changes
    /// from its assigned texture to the recolored one.
    /// </summary>
    public void process()
    {
        Back = Util.applyColor(Back);
        Cancel = Util.applyColor(Cancel);
        Bot = Util.applyColor(Bot);

        // Order matters: Intruder and Unoperated are built from Visitor and Male before those two
        // fields are overwritten with their own recolored versions below. Both derived icons
        // therefore start from the untouched source textures. Moving these lines after the Male
        // and Visitor assignments would tint an already recolored texture.
        Intruder = Util.applyColor(Visitor, Sign.SeverityColors[2]);
        Unoperated = Util.applyColor(Male, Sign.SeverityColors[0]);
        // Death uses severity color 2 instead of the default coloring, matching the Intruder tint.
        Death = Util.applyColor(Death, Sign.SeverityColors[2]);
        Male = Util.applyColor(Male);
        Female = Util.applyColor(Female);
        Visitor = Util.applyColor(Visitor);

        Camera = Util.applyColor(Camera);
        Build = Util.applyColor(Build);
        BuildExterior = Util.applyColor(BuildExterior);
        BuildInterior = Util.applyColor(BuildInterior);
        BaseManagement = Util.applyColor(BaseManagement);
        Speed = Util.applyColor(Speed);
        Debug = Util.applyColor(Debug);
        Quicksave = Util.applyColor(Quicksave);
        Menu = Util.applyColor(Menu);
        Help = Util.applyColor(Help);

        RenderTopsOff = Util.applyColor(RenderTopsOff);
        RenderTopsOn = Util.applyColor(RenderTopsOn);
        Wind = Util.applyColor(Wind);
        Day = Util.applyColor(Day);
        Night = Util.applyColor(Night);
        Stats = Util.applyColor(Stats);
        Charts = Util.applyColor(Charts);

        Tech = Util.applyColor(Tech);
        Security = Util.applyColor(Security);
        Slower = Util.applyColor(Slower);
        Faster = Util.applyColor(Faster);
        LandingPermissions = Util.applyColor(LandingPermissions);
        PowerGrid = Util.applyColor(PowerGrid);
        WaterGrid = Util.applyColor(WaterGrid);
        Recycle = Util.applyColor(Recycle);
        Edit = Util.applyColor(Edit);

        Lock = Util.applyColor(Lock);
        Unlock = Util.applyColor(Unlock);
        PriorityUp = Util.applyColor(PriorityUp);
        PriorityDown = Util.applyColor(PriorityDown);

        Connection = Util.applyColor(Connection);
        Enable = Util.applyColor(Enable);
        Disable = Util.applyColor(Disable);
        DeadEnd = Util.applyColor(DeadEnd);

        Trade = Util.applyColor(Trade);
        Grids = Util.applyColor(Grids);
        PowerStorage = Util.applyColor(PowerStorage);

        Milestone = Util.applyColor(Milestone);
        Prestige = Util.applyColor(Prestige);
        Welfare = Util.applyColor(Welfare);

        Reload = Util.applyColor(Reload);
        Oxygen = Util.applyColor(Oxygen);
        Water = Util.applyColor(Water);
        Health = Util.applyColor(Health);
        Condition = Util.applyColor(Condition);
        Sleep = Util.applyColor(Sleep);
        Morale = Util.applyColor(Morale);
        Food = Util.applyColor(Food);

        // Consumption icons and both production-speed icons get the low UI color, while the
        // generation counterparts keep the default. A generation icon and its consumption twin are
        // therefore drawn in different colors.
        FastProduction = Util.applyColor(FastProduction, GuiStyles.UiColorLow);
        SlowProduction = Util.applyColor(SlowProduction, GuiStyles.UiColorLow);
        WaterConsumption = Util.applyColor(WaterConsumption, GuiStyles.UiColorLow);
        WaterGeneration = Util.applyColor(WaterGeneration);
        PowerConsumption = Util.applyColor(PowerConsumption, GuiStyles.UiColorLow);
        PowerGeneration = Util.applyColor(PowerGeneration);
        OxygenConsumption = Util.applyColor(OxygenConsumption, GuiStyles.UiColorLow);
        OxygenGeneration = Util.applyColor(OxygenGeneration);

        EvolutionUp = Util.applyColor(EvolutionUp);
        // EvolutionDown gets the extremely low UI color, unlike EvolutionUp, which keeps the
        // default.
        EvolutionDown = Util.applyColor(EvolutionDown, GuiStyles.UiColorExtremelyLow);
    }
}
}
