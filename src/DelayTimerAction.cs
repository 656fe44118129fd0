/*
 * One-shot timer that stores an Action and runs it once enough time has been passed to
 * UpdateDelayTimer.
 */
using System;

public class DelayTimerAction
{
	Action delayAction;

	bool delayTimerOn = false;
	float delaySecs = 0.0f;
	float timerSecs = 0.0f;

	public DelayTimerAction()
	{
	}

	public DelayTimerAction(float delaySeconds)
	{
		delaySecs = delaySeconds;
	}

	/// <summary>
	/// With a 1.0 s delay and updates of 0.4 s each, the action fires on the third update, at 1.2
	/// s; the timer then turns off and resets.
	/// </summary>
	public void UpdateDelayTimer(float deltaTime)
	{
		if (delayTimerOn)
		{
			timerSecs += deltaTime;
			if (timerSecs >= delaySecs)
			{
				delayTimerOn = false;
				timerSecs = 0.0f;
				delayAction();
			}
		}
	}

	public void RunAction(Action action)
	{
		RunActionWithDelay(action, delaySecs);
	}

	public void RunActionWithDelay(Action action, float delaySeconds)
	{
		delayAction = action;
		delaySecs = delaySeconds;

		delayTimerOn = true;
	}
}
