/// <summary>
/// The reward of a map node, named by its tag less "Reward" (RewardCard is Card).
/// </summary>
public enum RewardType { None, Card, Coin, Trinket }
