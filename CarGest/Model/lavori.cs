/*
 * Defines an Entity Framework entity for the lavori type of the CarGestModel conceptual model,
 * derived from EntityObject so that an ObjectContext can track its changes. Each property keeps
 * its value in a private field, and its setter wraps the assignment between ReportPropertyChanging
 * and ReportPropertyChanged so the change tracker sees the value before and after it changes.
 * lavori_cod is the single entity key and the only property declared non-nullable. Createlavori
 * sets only the key, so every other property starts out null. The Serializable and
 * DataContract(IsReference=true) attributes let instances be serialized, with DataContract
 * serialization preserving shared object references.
 */
using System;
using System.Data.EntityClient;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace CarGest.Model
{
    #region Entità

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="CarGestModel", Name="lavori")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class lavori : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new lavori object.
        /// </summary>
        /// <param name="lavori_cod">Initial value of the lavori_cod property.</param>
        public static lavori Createlavori(global::System.Int32 lavori_cod)
        {
            // The object initializer goes through the lavori_cod setter, where the field still
            // holds 0. Calling Createlavori(0) therefore skips the notification block. Calling
            // Createlavori(7) raises both notifications before any context tracks the object.
            return new lavori()
            {
                lavori_cod = lavori_cod
            };
        }

        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int32> lavori_anno
        {
            get
            {
                return _lavori_anno;
            }
            set
            {
                // Changing must come before the field is overwritten so the tracker can still read
                // the old value, and Changed must come after it. The pair has to enclose the
                // assignment in this order.
                this.ReportPropertyChanging("lavori_anno");
                // For a nullable value type, SetValidValue returns the value unchanged, including
                // null, so no range checking happens here.
                this._lavori_anno = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("lavori_anno");
            }
        }
        /// <summary>
        /// Defaults to null, and it stays null on an entity built by Createlavori until something
        /// assigns it.
        /// </summary>
        private Nullable<global::System.Int32> _lavori_anno;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int32> lavori_mese
        {
            get
            {
                return _lavori_mese;
            }
            // Unlike the key setter, this setter has no equality check, so assigning the value it
            // already holds still raises both notifications.
            set
            {
                this.ReportPropertyChanging("lavori_mese");
                this._lavori_mese = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("lavori_mese");
            }
        }
        private Nullable<global::System.Int32> _lavori_mese;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int32> lavori_numero
        {
            get
            {
                return _lavori_numero;
            }
            set
            {
                this.ReportPropertyChanging("lavori_numero");
                this._lavori_numero = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("lavori_numero");
            }
        }
        private Nullable<global::System.Int32> _lavori_numero;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Double> lavori_tot_ore_preventivate
        {
            get
            {
                return _lavori_tot_ore_preventivate;
            }
            set
            {
                // The three hour totals and lavori_tot_ore_presenza are nullable doubles, so null
                // and 0.0 are different values for them.
                this.ReportPropertyChanging("lavori_tot_ore_preventivate");
                this._lavori_tot_ore_preventivate = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("lavori_tot_ore_preventivate");
            }
        }
        private Nullable<global::System.Double> _lavori_tot_ore_preventivate;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Double> lavori_tot_ore_lavorate
        {
            get
            {
                return _lavori_tot_ore_lavorate;
            }
            set
            {
                this.ReportPropertyChanging("lavori_tot_ore_lavorate");
                this._lavori_tot_ore_lavorate = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("lavori_tot_ore_lavorate");
            }
        }
        private Nullable<global::System.Double> _lavori_tot_ore_lavorate;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Double> lavori_tot_ore_fatturate
        {
            get
            {
                return _lavori_tot_ore_fatturate;
            }
            set
            {
                this.ReportPropertyChanging("lavori_tot_ore_fatturate");
                this._lavori_tot_ore_fatturate = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("lavori_tot_ore_fatturate");
            }
        }
        private Nullable<global::System.Double> _lavori_tot_ore_fatturate;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String lavori_note
        {
            get
            {
                return _lavori_note;
            }
            set
            {
                this.ReportPropertyChanging("lavori_note");
                // The true argument tells SetValidValue that null is allowed, which matches
                // IsNullable=true on the attribute, so a null note is stored as it is.
                this._lavori_note = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("lavori_note");
            }
        }
        private global::System.String _lavori_note;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 lavori_cod
        {
            get
            {
                return _lavori_cod;
            }
            set
            {
                // Assigning the current key again does nothing and raises no notifications. For
                // example, setting 5 on an entity whose key is already 5 leaves its change
                // tracking untouched.
                if (_lavori_cod != value)
                {
                    this.ReportPropertyChanging("lavori_cod");
                    this._lavori_cod = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("lavori_cod");
                }
            }
        }
        /// <summary>
        /// An int field defaults to 0, and that is the value the setter's guard compares against
        /// when Createlavori first assigns the key.
        /// </summary>
        private global::System.Int32 _lavori_cod;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Double> lavori_tot_ore_presenza
        {
            get
            {
                return _lavori_tot_ore_presenza;
            }
            set
            {
                // Follows the same notify, assign, notify order as the other nullable properties,
                // and likewise has no equality check before it reports a change.
                this.ReportPropertyChanging("lavori_tot_ore_presenza");
                this._lavori_tot_ore_presenza = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("lavori_tot_ore_presenza");
            }
        }
        private Nullable<global::System.Double> _lavori_tot_ore_presenza;

        #endregion

    }

    #endregion
}
