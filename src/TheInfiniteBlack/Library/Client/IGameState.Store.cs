/*
 * Adds the player's bank and the store's buyables to the game state.
 */
namespace TheInfiniteBlack.Library.Client {
    public partial interface IGameState {
        ClientBank Bank { get; }

        ClientBuyables Buyables { get; }
    }
}
