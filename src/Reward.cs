/*
 * Holds data for one reward: either coins or a vehicle, chosen by rewardType.
 */
using UnityEngine;

public class Reward : MonoBehaviour {
    public enum RewardType {
        Coin,
        Vehicle
    }

    public GameObject checkmarkImage;
    public RewardType rewardType;
    public int rewardAmountOrId;
}
