namespace AnimationOrTween
{
	/// <summary>
	/// What to do when the 'DisableCondition' is met.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// The numbers line up with Direction: -1 matches Reverse, 1 matches Forward, and
		/// DoNotDisable is 0.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable,
		DisableAfterForward,
	}

	/// <summary>
	/// What to do when the 'EnableCondition' is met.
	/// </summary>

	public enum EnableCondition
	{
		DoNothing,
		EnableThenPlay,
		IgnoreDisabledState,
	}

	/// <summary>
	/// Controls the direction of TweenOrientation on the GameObject.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Toggle is 0, so an unset Direction field means Toggle.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
