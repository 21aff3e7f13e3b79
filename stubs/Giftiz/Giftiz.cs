// Stand-in for the Giftiz SDK (a reward service): it keeps the button's state and prints that the
// service opens when clicked.
using System;

public static class GiftizBinding
{
    public enum GiftizButtonState
    {
        HIDE,
        NAKED,
        BADGE,
        WARNING
    }

    public static GiftizButtonState giftizButtonState = GiftizButtonState.NAKED;

    public static void missionComplete()
    {
        giftizButtonState = GiftizButtonState.BADGE;
    }

    public static void buttonClicked()
    {
        Console.WriteLine("[giftiz] opens");
        giftizButtonState = GiftizButtonState.NAKED;
    }
}
