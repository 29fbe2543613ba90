// The energy pickup is read as BoosterItem by TriggerEvent and as None by MagnetItem: one value under both names.
public enum TriggerType { None, BoosterItem = None, RandomItem, Coin1, Coin10, Oil, Puddle }
