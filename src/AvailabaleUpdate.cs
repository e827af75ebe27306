/*
 * Holds one update record as plain read-write properties, each backed by its own private field. No
 * property checks, converts or derives its value, and none touches another's field, so values come
 * back exactly as set, whatever the order of calls.
 */
namespace SolroNor
{
    using System;
    public class AvailabaleUpdate
    {
        private int avlUpdateId_;
        /// <summary>
        /// Value-type fields: until assigned, each DateTime holds DateTime.MinValue, not null, so
        /// an unset date cannot be told apart from that value.
        /// </summary>
        private System.DateTime availableOn_;
        private string softwareVersion_;
        private System.DateTime insertDate_;
        private System.DateTime updateDate_;
        /// <summary>
        /// Typed as object rather than DateTime, so it can hold null or a value of any type;
        /// readers must check and cast it themselves.
        /// </summary>
        private object deleteDate_;
        private bool isDBupdate_;
        /// <summary>
        /// Both flags start false. No other member links IsDeleted to DeleteDate, so setting one
        /// leaves the other unchanged.
        /// </summary>
        private bool isDeleted_;
        /// <summary>
        /// Also object-typed with no type enforced; it stays null until assigned.
        /// </summary>
        private object option_;
        /// <summary>
        /// Nothing here ties this id to AvlUpdateId; each int starts at 0 and is set on its own.
        /// </summary>
        private int avlUpdDescId_;
        /// <summary>
        /// Title and Description stay null until assigned.
        /// </summary>
        private string title_;
        private string description_;
        public int AvlUpdateId
        {
            get
            {
                return this.avlUpdateId_;
            }
            set
            {
                this.avlUpdateId_ = value;
            }
        }
        public System.DateTime AvailableOn
        {
            get
            {
                return this.availableOn_;
            }
            set
            {
                this.availableOn_ = value;
            }
        }
        public string SoftwareVersion
        {
            get
            {
                return this.softwareVersion_;
            }
            set
            {
                this.softwareVersion_ = value;
            }
        }
        public System.DateTime InsertDate
        {
            get
            {
                return this.insertDate_;
            }
            set
            {
                this.insertDate_ = value;
            }
        }
        public System.DateTime UpdateDate
        {
            get
            {
                return this.updateDate_;
            }
            set
            {
                this.updateDate_ = value;
            }
        }
        public object DeleteDate
        {
            get
            {
                return this.deleteDate_;
            }
            set
            {
                this.deleteDate_ = value;
            }
        }
        public bool IsDBupdate
        {
            get
            {
                return this.isDBupdate_;
            }
            set
            {
                this.isDBupdate_ = value;
            }
        }
        /// <summary>
        /// The setter stores only the flag, and DeleteDate keeps whatever it held before.
        /// </summary>
        public bool IsDeleted
        {
            get
            {
                return this.isDeleted_;
            }
            set
            {
                this.isDeleted_ = value;
            }
        }
        public object Option
        {
            get
            {
                return this.option_;
            }
            set
            {
                this.option_ = value;
            }
        }
        public int AvlUpdDescId
        {
            get
            {
                return this.avlUpdDescId_;
            }
            set
            {
                this.avlUpdDescId_ = value;
            }
        }
        public string Title
        {
            get
            {
                return this.title_;
            }
            set
            {
                this.title_ = value;
            }
        }
        public string Description
        {
            get
            {
                return this.description_;
            }
            set
            {
                this.description_ = value;
            }
        }
    }
}
