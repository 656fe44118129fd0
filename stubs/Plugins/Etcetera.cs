// Stand-in for the Etcetera native dialog plugin (EtceteraAndroid, EtceteraAndroidManager): an
// alert or review prompt is printed and stays open until the player's answer, which the host
// passes on through EtceteraAndroidManager.
using System;

public static class EtceteraAndroid
{
	public static void showAlert(string title, string message, string positiveButton)
	{
		Console.WriteLine("ALERT: " + title + ": " + message + " [" + positiveButton + "]");
		EtceteraAndroidManager.openAlertButton = positiveButton;
	}

	public static void askForReviewNow(string title, string message, bool useHttpLinks)
	{
		Console.WriteLine("REVIEW PROMPT: " + title + ": " + message + " [rate, later, never]");
		EtceteraAndroidManager.reviewOpen = true;
	}

	public static void resetAskForReview()
	{
		Console.WriteLine("Etcetera: review prompt reset");
	}
}

/// <summary>
/// Its events are raised through the methods below, as the native side raises them when the
/// player answers; each answers the prompt that is open, and says false when none is.
/// </summary>
public static class EtceteraAndroidManager
{
	internal static string openAlertButton;
	internal static bool reviewOpen;

	// The game listens to every event; those the stand-in never has cause to raise are left unraised.
#pragma warning disable 0067
	public static event Action<string> alertButtonClickedEvent;
	public static event Action alertCancelledEvent;
	public static event Action askForReviewWillOpenMarketEvent;
	public static event Action askForReviewRemindMeLaterEvent;
	public static event Action askForReviewDontAskAgainEvent;

	public static bool alertButtonClicked()
	{
		string button = openAlertButton;
		openAlertButton = null;
		if (button != null && alertButtonClickedEvent != null)
		{
			alertButtonClickedEvent(button);
		}
		return button != null;
	}

	public static bool askForReviewWillOpenMarket()
	{
		return AnswerReview(askForReviewWillOpenMarketEvent);
	}

	public static bool askForReviewRemindMeLater()
	{
		return AnswerReview(askForReviewRemindMeLaterEvent);
	}

	public static bool askForReviewDontAskAgain()
	{
		return AnswerReview(askForReviewDontAskAgainEvent);
	}

	static bool AnswerReview(Action answer)
	{
		bool wasOpen = reviewOpen;
		reviewOpen = false;
		if (wasOpen && answer != null)
		{
			answer();
		}
		return wasOpen;
	}
}
