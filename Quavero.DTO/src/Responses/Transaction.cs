using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Microsoft.WindowsAzure.MobileServices;

using Newtonsoft.Json;

namespace Quavero.DTO.Responses
{
    #region Entities

    /// <summary>
    /// regular transaction
    /// </summary>
    public class Transaction : BaseDTO
    {
        /// <summary>
        /// Gets or sets the group.
        /// </summary>
        /// <value>
        /// The group.
        /// </value>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Group group;

        /// <summary>
        /// Gets or sets the group id.
        /// </summary>
        /// <value>
        /// The group id.
        /// </value>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.String groupId;

        /// <summary>
        /// Gets or sets the user.
        /// </summary>
        /// <value>
        /// The user.
        /// </value>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private User user;

        /// <summary>
        /// Gets or sets the user id.
        /// </summary>
        /// <value>
        /// The user id.
        /// </value>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.String userId;

        /// <summary>
        /// Gets or sets the other user.
        /// </summary>
        /// <value>
        /// The other user.
        /// </value>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private User otherUser;

        /// <summary>
        /// Gets or sets the other user id.
        /// </summary>
        /// <value>
        /// The other user id.
        /// </value>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.String otherUserId;

        /// <summary>
        /// Gets or sets the other transaction.
        /// </summary>
        /// <value>
        /// The other transaction.
        /// </value>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Transaction otherTransaction;

        /// <summary>
        /// Gets or sets the other transaction id.
        /// </summary>
        /// <value>
        /// The other transaction id.
        /// </value>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.String otherTransactionId;

        /// <summary>
        /// Gets or sets the amount.
        /// </summary>
        /// <value>
        /// The amount.
        /// </value>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.Decimal amount;

        /// <summary>
        /// Gets or sets the note.
        /// </summary>
        /// <value>
        /// The note.
        /// </value>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.String note;

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>
        /// The status.
        /// </value>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Quavero.Enum.TransactionStatus status;

        /// <summary>
        /// Gets or sets the reason.
        /// </summary>
        /// <value>
        /// The reason.
        /// </value>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.String challengeReason;

        /// <summary>
        /// Gets or sets the challenge clubbable answer.
        /// </summary>
        /// <value>
        /// The challenge clubbable answer.
        /// </value>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.String challengeClubbableAnswer;

        /// <summary>
        /// Gets or sets the type of the transaction.
        /// </summary>
        /// <value>
        /// The type of the transaction.
        /// </value>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Quavero.Enum.TransactionType transactionType;

        #region Methods

        /// <summary>
        /// Gets or sets the group.
        /// </summary>
        /// <value>
        /// The group.
        /// </value>
        public virtual Group Group
        {
            get { return this.group; }
            set
            {
                var self = this;

                // Group is compared with object.Equals, so null to null is no change and null to
                // an instance is a change. GroupId is not updated alongside it.
                if (!object.Equals(this.group, value))
                {
                    this.group = value;

                    self.RaisePropertyChanged(x => x.Group);
                }
            }
        }

        /// <summary>
        /// Gets or sets the group id.
        /// </summary>
        /// <value>
        /// The group id.
        /// </value>
        public System.String GroupId
        {
            get { return this.groupId; }
            set
            {
                var self = this;

                if (this.groupId != value)
                {
                    this.groupId = value;

                    self.RaisePropertyChanged(x => x.GroupId);
                }
            }
        }

        /// <summary>
        /// Gets or sets the user.
        /// </summary>
        /// <value>
        /// The user.
        /// </value>
        public virtual User User
        {
            get { return this.user; }
            set
            {
                var self = this;

                // User is paired with UserId and OtherUser with OtherUserId, and neither pair is
                // kept in sync here. The navigation object and the id can disagree.
                if (!object.Equals(this.user, value))
                {
                    this.user = value;

                    self.RaisePropertyChanged(x => x.User);
                }
            }
        }

        /// <summary>
        /// Gets or sets the user id.
        /// </summary>
        /// <value>
        /// The user id.
        /// </value>
        public System.String UserId
        {
            get { return this.userId; }
            set
            {
                var self = this;

                if (this.userId != value)
                {
                    this.userId = value;

                    self.RaisePropertyChanged(x => x.UserId);
                }
            }
        }

        /// <summary>
        /// Gets or sets the other user.
        /// </summary>
        /// <value>
        /// The other user.
        /// </value>
        public virtual User OtherUser
        {
            get { return this.otherUser; }
            set
            {
                var self = this;

                if (!object.Equals(this.otherUser, value))
                {
                    this.otherUser = value;

                    self.RaisePropertyChanged(x => x.OtherUser);
                }
            }
        }

        /// <summary>
        /// Gets or sets the other user id.
        /// </summary>
        /// <value>
        /// The other user id.
        /// </value>
        public System.String OtherUserId
        {
            get { return this.otherUserId; }
            set
            {
                var self = this;

                if (this.otherUserId != value)
                {
                    this.otherUserId = value;

                    self.RaisePropertyChanged(x => x.OtherUserId);
                }
            }
        }

        /// <summary>
        /// Gets or sets the other transaction.
        /// </summary>
        /// <value>
        /// The other transaction.
        /// </value>
        public virtual Transaction OtherTransaction
        {
            get { return this.otherTransaction; }
            set
            {
                var self = this;

                // OtherTransaction points to another Transaction, which may in turn point back to
                // this one. Equality here falls back to Transaction's Equals, or to references if
                // it has none. That means a cycle does not recurse during the check.
                if (!object.Equals(this.otherTransaction, value))
                {
                    // Setting this object does not change OtherTransactionId, and the id setter
                    // does not change this object. A caller that changes one must keep the two in
                    // sync itself.
                    this.otherTransaction = value;

                    self.RaisePropertyChanged(x => x.OtherTransaction);
                }
            }
        }

        /// <summary>
        /// Gets or sets the other transaction id.
        /// </summary>
        /// <value>
        /// The other transaction id.
        /// </value>
        public System.String OtherTransactionId
        {
            get { return this.otherTransactionId; }
            set
            {
                var self = this;

                if (this.otherTransactionId != value)
                {
                    this.otherTransactionId = value;

                    self.RaisePropertyChanged(x => x.OtherTransactionId);
                }
            }
        }

        /// <summary>
        /// Gets or sets the amount.
        /// </summary>
        /// <value>
        /// The amount.
        /// </value>
        public System.Decimal Amount
        {
            get { return this.amount; }
            set
            {
                var self = this;

                // Amount changes are checked by decimal numeric value, so a change only in
                // trailing zeros raises nothing. No sign or range rule is enforced here.
                if (this.amount != value)
                {
                    this.amount = value;

                    self.RaisePropertyChanged(x => x.Amount);
                }
            }
        }

        /// <summary>
        /// Gets or sets the note.
        /// </summary>
        /// <value>
        /// The note.
        /// </value>
        public System.String Note
        {
            get { return this.note; }
            set
            {
                var self = this;

                if (this.note != value)
                {
                    this.note = value;

                    self.RaisePropertyChanged(x => x.Note);
                }
            }
        }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>
        /// The status.
        /// </value>
        public Quavero.Enum.TransactionStatus Status
        {
            get { return this.status; }
            set
            {
                var self = this;

                // Status is the only state field. The setter checks no allowed transitions, so any
                // enum value can be assigned, including one out of range.
                if (this.status != value)
                {
                    this.status = value;

                    self.RaisePropertyChanged(x => x.Status);
                }
            }
        }

        /// <summary>
        /// Gets or sets the reason.
        /// </summary>
        /// <value>
        /// The reason.
        /// </value>
        public System.String ChallengeReason
        {
            get { return this.challengeReason; }
            set
            {
                var self = this;

                // ChallengeReason and ChallengeClubbableAnswer are independent strings. Nothing
                // here requires one to be set before the other, or ties either to Status.
                if (this.challengeReason != value)
                {
                    this.challengeReason = value;

                    self.RaisePropertyChanged(x => x.ChallengeReason);
                }
            }
        }

        /// <summary>
        /// Gets or sets the challenge clubbable answer.
        /// </summary>
        /// <value>
        /// The challenge clubbable answer.
        /// </value>
        public System.String ChallengeClubbableAnswer
        {
            get { return this.challengeClubbableAnswer; }
            set
            {
                var self = this;

                if (this.challengeClubbableAnswer != value)
                {
                    this.challengeClubbableAnswer = value;

                    self.RaisePropertyChanged(x => x.ChallengeClubbableAnswer);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the transaction.
        /// </summary>
        /// <value>
        /// The type of the transaction.
        /// </value>
        public Quavero.Enum.TransactionType TransactionType
        {
            get { return this.transactionType; }
            set
            {
                var self = this;

                if (this.transactionType != value)
                {
                    // The field is assigned before either notification fires. A handler that reads
                    // IsConfirmable during the event therefore sees the new type.
                    this.transactionType = value;

                    // IsConfirmable depends only on TransactionType, so a type change must also
                    // notify IsConfirmable. Other properties never raise it.
                    self.RaisePropertyChanged(x => x.IsConfirmable);
                    self.RaisePropertyChanged(x => x.TransactionType);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is confirmable.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is confirmable; otherwise, <c>false</c>.
        /// </value>
        [JsonIgnore]
        public bool IsConfirmable
        {
            get
            {
                // Only these two transaction types can be confirmed. Status and the challenge
                // fields are not considered, so a challenged transaction of either type still
                // reports true.
                return TransactionType == Quavero.Enum.TransactionType.Transaction
                        || TransactionType == Quavero.Enum.TransactionType.TransactionByOtherUser;
            }
        }

        #endregion

    }

    #endregion
}
