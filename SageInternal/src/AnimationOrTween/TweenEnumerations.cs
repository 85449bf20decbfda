namespace AnimationOrTween
{
    /// <summary>
    /// Chooses which UI event starts a tween.
    /// </summary>
    public enum Trigger
    {
        OnClick, // Toggle Forward <-> Reverse
        OnHover, // Forward when hovered, Reverse when not
        OnPress, // Forward when pressed, Reverse when let go
        OnHoverTrue, // Forward on hover
        OnHoverFalse, // Forward on hover-out
        OnPressTrue, // Forward on press
        OnPressFalse, // Forward on depress
        OnActivate, // Forward active, reverse inactive
        OnActivateTrue, // Forward on activation
        OnActivateFalse, // Forward on deactivation
        OnDoubleClick, // Toggle Forward <-> Reverse on double-click
        OnSelect, // Forward on select, reverse on deselect
        OnSelectTrue, // Forward on select
        OnSelectFalse // Forward on deselect
    }

    /// <summary>
    /// The numeric value is the playback sign: -1 is reverse and 1 is forward.
    /// </summary>
    public enum Direction
    {
        Reverse = -1, // Play in reverse
        Toggle = 0, // Play forward if the tweener is currently disabled, in reverse if it's enabled
        Forward = 1, // Always play forward
    }

    public enum EnableCondition
    {
        DoNothing = 0, // Do not do anything if the tweener is already enabled
        EnableThenPlay = 1, // Enable the tweener, reset it, and play it forward
    }

    /// <summary>
    /// The numeric value matches the Direction in which disabling applies.
    /// </summary>
    public enum DisableCondition
    {
        DisableAfterReverse = -1, // Disable after this tween is finished if it's playing in reverse
        DoNotDisable = 0, // Don't disable after the tween's finished
        DisableAfterForward = 1, // Disable after this tween is finished if it's playing forward
    }
}
