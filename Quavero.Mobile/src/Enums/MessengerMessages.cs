namespace Quavero.Mobile.Enums
{
	public static class MessengerMessages
	{
        #region Constant variables
        /// <summary>
        /// Senders and subscribers must use this exact string.
        /// </summary>
        public const string InCallStatusBar = "InCallStatusBar";
        #endregion
    }
}
