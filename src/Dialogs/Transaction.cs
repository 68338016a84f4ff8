using System;
using System.Collections.Generic;
using Localization;
namespace Dialogs
{
    /// <summary>
    /// One credit or debit entry on the account. Every string field defaults to the same table
    /// entry and both integers default to zero until they are set.
    /// </summary>
    internal class Transaction {
        private string reference = StringTable.CachedText54();
        private int amount;
        private string direction = StringTable.CachedText54();
        private string payee = StringTable.CachedText54();
        private string payer = StringTable.CachedText54();
        private string kind = StringTable.CachedText54();
        private string channel = StringTable.CachedText54();
        private string subChannel = StringTable.CachedText54();
        private int createdTime;

        public Transaction() {}
        /// <summary>
        /// Each key must be present, since a missing key throws KeyNotFoundException and a null
        /// value throws on ToString. Amount and time are converted with Convert.ToInt32, which
        /// throws on values that are not numeric or are outside the Int32 range.
        /// </summary>
        public Transaction(Dictionary<string, object> values) {
            Reference2(values[StringTable.ReferenceKey()].ToString());
            Amount2(Convert.ToInt32(values[StringTable.AmountKey()]));
            Direction2(values[StringTable.DirectionKey()].ToString());
            Payee2(values[StringTable.PayeeKey()].ToString());
            Payer2(values[StringTable.PayerKey()].ToString());
            // These setter names do not match their fields. Currency2 sets kind, Kind2 sets
            // channel, and Channel2 sets subChannel, so the order of the KindKey, ChannelKey and
            // SubChannelKey reads here decides which field each value lands in.
            Currency2(values[StringTable.KindKey()].ToString());
            Kind2(values[StringTable.ChannelKey()].ToString());
            Channel2(values[StringTable.SubChannelKey()].ToString());
            CreatedTime2(Convert.ToInt32(values[StringTable.CreatedTimeKey()]));
        }
        /// Checks if the balance represents a credit transaction
        /// @return {boolean} - the truth of the statement
        public bool IsCredit() {
            // Direction must match exactly, and the comparison is case-sensitive. A value that is
            // neither direction makes both IsCredit and IsDebit false.
            return Direction2().Equals(StringTable.CreditDirection());
        }
        /// Checks if the balance represents a debit transaction
        /// @return {boolean} - the truth of the statement
        public bool IsDebit() {
            return Direction2().Equals(StringTable.DebitDirection());
        }
        public bool IsUserTransfer() {
            return Kind2().Equals(StringTable.UserTransferKind());
        }
        public bool IsOnlinePayment() {
            return Kind2().Equals(StringTable.OnlinePaymentKind());
        }
        public bool IsOnlineSale() {
            return Kind2().Equals(StringTable.OnlineSaleKind());
        }
        public bool IsUsage() {
            return Kind2().Equals(StringTable.UsageKind());
        }
        public int SignedAmount() {
            // Anything that is not a credit counts as negative. For example, an amount of 5 with
            // direction DEBIT gives -5, and so does an amount of 5 with an unrecognised direction.
            return Amount2() * (IsCredit() ? 1:-1);
        }
        public bool IsSale() {
            // Performs the same check as IsOnlineSale.
            return Kind2().Equals(StringTable.OnlineSaleKind());
        }
        /// Returns the converted (from unix time) date of the balance
        /// @return {DateTime} - the returned date
        public DateTime CreatedDate() {
            // createdTime is a 32-bit int holding the Unix time passed to GetDateTime.
            return TimeConverter.GetDateTime(CreatedTime2());
        }
        /// Returns the issued date in local time
        /// @return {string} - the returned date as text
        public string CreatedLocalText() {
            var date = TimeConverter.GetDateTime(CreatedTime2());
            // The date is converted to local time before formatting, so the text depends on the
            // machine's time zone.
            return date.ToLocalTime().ToString(StringTable.DateFormat());
        }

        public string Describe() {
            // The plural suffix is added only when the amount is greater than 1, so 0, 1 and
            // negative amounts use the singular form.
            var suffix = Amount2() > 1 ? StringTable.PluralSuffix() : StringTable.CachedText54();
            // The debit prefix depends on direction, not on sign. A debit stored as a positive
            // amount still shows the prefix.
            var sign = IsDebit() ? StringTable.CachedText132() : StringTable.CachedText54();
            return sign + Amount2().ToString(StringTable.AmountFormat()) + StringTable.CachedText71() + Reference2() + suffix;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public int Amount2() {
            return amount;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void Amount2(int value) {
            amount = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public string Direction2() {
            return direction;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void Direction2(string value) {
            direction = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public string Payee2() {
            return payee;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void Payee2(string value) {
            payee = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public string Payer2() {
            return payer;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void Payer2(string value) {
            payer = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public string Kind2() {
            return kind;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void Currency2(string value) {
            kind = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public string Channel2() {
            return channel;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void Kind2(string value) {
            channel = value;
        }

        /// <summary>
        /// Channel3 returns subChannel. Channel2 is the getter for channel, not the setter for it.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public string Channel3() {
            return subChannel;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void Channel2(string value) {
            subChannel = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public int CreatedTime2() {
            return createdTime;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void CreatedTime2(int value) {
            createdTime = value;
        }

        /// <summary>
        /// These constants are not used by the checks in this class, which compare against
        /// StringTable values instead.
        /// </summary>
        public const string CreditType = "CREDIT";
        public const string DebitType = "DEBIT";
        public const string UserTransferType = "USER_TRANSFER";
        public const string OnlinePaymentType = "ONLINE_PAYMENT";
        public const string OnlineSaleType = "ONLINE_SALE";
        public const string UsageType = "USAGE";
        public const string AdminType = "ADMIN";

        [System.Runtime.CompilerServices.SpecialName]
        public string Reference2() {
            return reference;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void Reference2(string value) {
            reference = value;
        }

        /// <summary>
        /// Returns a new list on every call, with credit first and then debit.
        /// </summary>
        public static List<string> DirectionNames() {
            var names = new List<string>();
            names.Add(StringTable.CreditDirection());
            names.Add(StringTable.DebitDirection());
            return names;
        }
    }
}
