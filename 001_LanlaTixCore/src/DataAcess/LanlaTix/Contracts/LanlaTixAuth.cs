namespace LanlaTix.Core.DataAcess.LanlaTix.Contracts
{
    /// <summary>
    /// Outcome of a sign-in.
    /// </summary>
    public enum LanlaTixAuth
    {
        Connected,
        InvalidAuth,
        NoOrders,
        UndefinedError
    }
}
