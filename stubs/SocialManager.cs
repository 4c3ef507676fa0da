// Stand-in for the store's rating prompt, not the store itself: RequestRating records and logs the request; no prompt opens.
using UnityEngine;

public class SocialManager
{
    public static readonly SocialManager instance = new();
    public int ratingRequests;

    public void RequestRating()
    {
        ratingRequests++;
        Debug.Log("Rating prompt asked for");
    }
}
