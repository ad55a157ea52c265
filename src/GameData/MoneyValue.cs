namespace GameData
{
    /// <summary>
    /// An amount of money, kept in pence.
    /// </summary>
    public struct MoneyValue
    {
        public int pence { get; private set; }

        public static MoneyValue ForPence(int pence)
        {
            return new MoneyValue { pence = pence };
        }
    }
}
