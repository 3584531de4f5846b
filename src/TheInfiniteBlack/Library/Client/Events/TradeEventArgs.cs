using System;
using TheInfiniteBlack.Library.Network;

namespace TheInfiniteBlack.Library.Client.Events {
    /// <summary>
    /// A trade between two players (A proposed it): a new one the own player makes, or the terms
    /// the server sends when the other side proposes or changes them. IsFinal from the server says
    /// the other side accepts these terms, so accepting them unchanged completes the trade.
    /// </summary>
    public class TradeEventArgs : EventArgs {
        public TradeEventArgs(IGameState state) {
            State = state;
            A = new TradeComponent();
            B = new TradeComponent();
        }

        public IGameState State { get; private set; }

        public TradeComponent A { get; private set; }

        public TradeComponent B { get; private set; }

        public bool IsFinal { get; set; }

        public TradeComponent MyOffer {
            get { return B.Player != null && B.Player == State.MyPlayer ? B : A; }
        }

        public TradeComponent TheirOffer {
            get { return MyOffer == A ? B : A; }
        }

        /// <summary>
        /// The request that accepts these terms (or proposes them when not final).
        /// </summary>
        public INetworkData Serialize() {
            return new Request(Protocol.Trade, IsFinal, Id(A), A.Credits, A.BlackDollars, Code(A), Id(B), B.Credits, B.BlackDollars, Code(B));
        }

        /// <summary>
        /// Tells the server (and so the other side) that the own player ends the trade.
        /// </summary>
        public void Cancel() {
            State.Net.Send(new Request(Protocol.TradeCancel, Id(TheirOffer)));
        }

        private static int Id(TradeComponent offer) {
            return offer.Player == null ? -1 : offer.Player.ID;
        }

        private static string Code(TradeComponent offer) {
            return offer.Item == null ? string.Empty : offer.Item.Code;
        }
    }
}
