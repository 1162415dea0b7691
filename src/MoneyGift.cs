public class MoneyGift  {

    int _moneyQuantity;
    int _minQuantity = 50;

    public int moneyQuantity
    {
        get { return _moneyQuantity; }
        set { _moneyQuantity = value >= _minQuantity ? value : _minQuantity; }
    }

    public int minQuantity
    {
        get { return _minQuantity; }
        set { _minQuantity = value > 0 ? value : 50; }
    }

    /// <summary>
    /// Takes the current played level and returns a money quantity for it (level times minQuantity)
    /// </summary>
    public int AdaptMoneyRewardForLevel(int currentLevel)
    {
        return currentLevel * _minQuantity;
    }
}
