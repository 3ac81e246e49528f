/// <summary>
/// Seven named submit states, from None (0) to SubmitError (6), in declaration order.
/// </summary>
public enum ScoreSubmitStatus {
	None,
	WaitingForSessionId,
	GotSessionId,
	ErrorGettingSessionId,
	Submitting,
	Success,
	SubmitError
};
