using TheInfiniteBlack.Library.Client;

namespace TheInfiniteBlack.Library.Entities {
    /// <summary>
    /// A saved account with its character on one server, as the login screen lists them.
    /// </summary>
    public class AccountCharacterTuple {
        public AccountCharacterTuple(Account account, CharacterInfo character) {
            this.account = account;
            this.character = character;
        }

        public Account account { get; private set; }

        public CharacterInfo character { get; private set; }

        public string accountName {
            get { return account.Name; }
        }

        /// <summary>
        /// The saved password, or empty when it is not remembered.
        /// </summary>
        public string accountPassword {
            get { return isPasswordSaved ? account.Password : string.Empty; }
        }

        public bool isPasswordSaved {
            get { return account.RememberPassword && !string.IsNullOrEmpty(account.Password); }
        }
    }
}
