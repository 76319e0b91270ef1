namespace AlreVan.GameCommon
{
    /// <summary>
    /// Named combinations of <see cref="InputMode"/>s a gamer may be allowed to use.
    /// </summary>
    public static class AllowedInputModes
    {
        /// <summary>
        /// The gamepad and the keyboard and mouse alike.
        /// </summary>
        public const InputMode AnyDevice = InputMode.GamePad | InputMode.KeyboardMouse;
    }
}
