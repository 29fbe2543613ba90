public enum TriggerType { None, BoosterItem, RandomItem, Coin1, Coin10, Oil, Puddle }
