/*
 * Entity Framework entity class for the CarGestModel type prima_nota_con_filtro: an integer key,
 * nullable year and month integers, nullable debit-side and credit-side decimal amounts, each with
 * a string note, plus links to one conti and one filtri entity. Every scalar setter runs the same
 * sequence: partial Changing hook, ReportPropertyChanging, SetValidValue, write to the backing
 * field, ReportPropertyChanged, then partial Changed hook, which is how the change tracker learns
 * of edits. Navigation properties keep no fields of their own and go through the
 * RelationshipManager by relationship and role name. The factory sets only the key.
 */
using System;

namespace CarGest.Model
{
    #region Entities
    #region prima_nota_con_filtro
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Serializable()]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="CarGestModel", Name="prima_nota_con_filtro")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public partial class prima_nota_con_filtro : global::System.Data.Objects.DataClasses.EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new prima_nota_con_filtro object.
        /// </summary>
        /// <param name="pn_cod">Initial value of the pn_cod property.</param>
        public static prima_nota_con_filtro Createprima_nota_con_filtro(global::System.Int32 pn_cod)
        {
            // Builds an entity with only the key filled in; for example
            // Createprima_nota_con_filtro(5) yields pn_cod 5, pn_anno and the amounts null, and
            // both navigation references empty.
            prima_nota_con_filtro prima_nota_con_filtro = new prima_nota_con_filtro();
            // Assigns through the property so the setter logic runs; since the new object's
            // _pn_cod starts at 0, passing 0 skips the setter body and raises no change
            // notification.
            prima_nota_con_filtro.pn_cod = pn_cod;
            return prima_nota_con_filtro;
        }

        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int32 pn_cod
        {
            // Returns the backing field directly, with no tracking involved on read.
            get
            {
                return _pn_cod;
            }
            set
            {
                // Equality guard specific to the key: assigning the value already held does
                // nothing, so neither hooks nor change notifications fire.
                if (_pn_cod != value)
                {
                    // The Changing hook sees the incoming value while _pn_cod still holds the old
                    // one.
                    Onpn_codChanging(value);
                    // Must come before the field write so the tracker is told of the change while
                    // the old value is still in place; ReportPropertyChanged follows the write.
                    ReportPropertyChanging("pn_cod");
                    _pn_cod = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("pn_cod");
                    // Runs last, after the tracker has been notified, so an implementation sees
                    // the stored new value.
                    Onpn_codChanged();
                }
            }
        }
        /// <summary>
        /// Defaults to 0 until assigned through the property or the factory.
        /// </summary>
        private global::System.Int32 _pn_cod;
        /// <summary>
        /// Partial method declarations with no body here; if no other part of the partial class
        /// implements them, the calls in the setter have no effect.
        /// </summary>
        partial void Onpn_codChanging(global::System.Int32 value);
        partial void Onpn_codChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<global::System.Int32> pn_anno
        {
            get
            {
                return _pn_anno;
            }
            set
            {
                // Unlike pn_cod there is no equality check, so assigning the same year again still
                // runs both hooks and both notifications.
                Onpn_annoChanging(value);
                ReportPropertyChanging("pn_anno");
                // Null is accepted because the property is declared nullable in the model.
                _pn_anno = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("pn_anno");
                Onpn_annoChanged();
            }
        }
        /// <summary>
        /// Null means no year is stored for this row.
        /// </summary>
        private Nullable<global::System.Int32> _pn_anno;
        partial void Onpn_annoChanging(Nullable<global::System.Int32> value);
        partial void Onpn_annoChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<global::System.Int32> pn_mese
        {
            get
            {
                return _pn_mese;
            }
            set
            {
                // No range check happens here, so a month such as 0 or 13 is stored as given; any
                // limit would have to live in a partial hook or the database.
                Onpn_meseChanging(value);
                ReportPropertyChanging("pn_mese");
                _pn_mese = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("pn_mese");
                Onpn_meseChanged();
            }
        }
        private Nullable<global::System.Int32> _pn_mese;
        partial void Onpn_meseChanging(Nullable<global::System.Int32> value);
        partial void Onpn_meseChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<global::System.Decimal> pn_importo_dare
        {
            get
            {
                return _pn_importo_dare;
            }
            set
            {
                // Nothing here relates this debit amount to pn_importo_avere; both, one or neither
                // may be null.
                Onpn_importo_dareChanging(value);
                ReportPropertyChanging("pn_importo_dare");
                _pn_importo_dare = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("pn_importo_dare");
                Onpn_importo_dareChanged();
            }
        }
        private Nullable<global::System.Decimal> _pn_importo_dare;
        partial void Onpn_importo_dareChanging(Nullable<global::System.Decimal> value);
        partial void Onpn_importo_dareChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String pn_note_dare
        {
            get
            {
                return _pn_note_dare;
            }
            set
            {
                Onpn_note_dareChanging(value);
                ReportPropertyChanging("pn_note_dare");
                // The true argument tells SetValidValue that null is an acceptable string value,
                // matching IsNullable=true on the attribute.
                _pn_note_dare = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("pn_note_dare");
                Onpn_note_dareChanged();
            }
        }
        /// <summary>
        /// Free-text note for the debit side; null when absent.
        /// </summary>
        private global::System.String _pn_note_dare;
        partial void Onpn_note_dareChanging(global::System.String value);
        partial void Onpn_note_dareChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<global::System.Decimal> pn_importo_avere
        {
            get
            {
                return _pn_importo_avere;
            }
            set
            {
                // Credit-side counterpart of pn_importo_dare, following the identical setter
                // sequence.
                Onpn_importo_avereChanging(value);
                ReportPropertyChanging("pn_importo_avere");
                _pn_importo_avere = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("pn_importo_avere");
                Onpn_importo_avereChanged();
            }
        }
        private Nullable<global::System.Decimal> _pn_importo_avere;
        partial void Onpn_importo_avereChanging(Nullable<global::System.Decimal> value);
        partial void Onpn_importo_avereChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String pn_note_avere
        {
            get
            {
                return _pn_note_avere;
            }
            set
            {
                Onpn_note_avereChanging(value);
                ReportPropertyChanging("pn_note_avere");
                // Same nullable string handling as pn_note_dare.
                _pn_note_avere = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("pn_note_avere");
                Onpn_note_avereChanged();
            }
        }
        /// <summary>
        /// Free-text note for the credit side; null when absent.
        /// </summary>
        private global::System.String _pn_note_avere;
        partial void Onpn_note_avereChanging(global::System.String value);
        partial void Onpn_note_avereChanged();

        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnore()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("CarGestModel", "conti_prima_nota_con_filtro_FK1", "conti")]
        [global::System.Xml.Serialization.SoapIgnore()]
        public conti conti
        {
            get
            {
                // Looks up the reference through the RelationshipManager on every read, using
                // relationship and role names that must match those declared in the model; Value
                // may be null when nothing is related or loaded.
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<conti>("CarGestModel.conti_prima_nota_con_filtro_FK1", "conti").Value;
            }
            // Assigning sets the related conti on the reference; assigning null clears the link.
            set
            {
                ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<conti>("CarGestModel.conti_prima_nota_con_filtro_FK1", "conti").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.ComponentModel.Browsable(false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Objects.DataClasses.EntityReference<conti> contiReference
        {
            get
            {
                // Exposes the EntityReference wrapper itself, giving access to operations such as
                // loading it or reading its key without going through Value.
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<conti>("CarGestModel.conti_prima_nota_con_filtro_FK1", "conti");
            }
            set
            {
                // A null wrapper is ignored and the existing reference stays in place, unlike the
                // conti setter where null clears the link.
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<conti>("CarGestModel.conti_prima_nota_con_filtro_FK1", "conti", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnore()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("CarGestModel", "filtri_prima_nota_con_filtro_FK1", "filtri")]
        [global::System.Xml.Serialization.SoapIgnore()]
        public filtri filtri
        {
            get
            {
                // Same lookup pattern as conti, using the filtri_prima_nota_con_filtro_FK1
                // relationship and the filtri role.
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<filtri>("CarGestModel.filtri_prima_nota_con_filtro_FK1", "filtri").Value;
            }
            // Assigning null here removes the link to the filtri entity.
            set
            {
                ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<filtri>("CarGestModel.filtri_prima_nota_con_filtro_FK1", "filtri").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.ComponentModel.Browsable(false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Objects.DataClasses.EntityReference<filtri> filtriReference
        {
            get
            {
                // Returns the filtri EntityReference wrapper rather than the related entity.
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<filtri>("CarGestModel.filtri_prima_nota_con_filtro_FK1", "filtri");
            }
            set
            {
                // As with contiReference, assigning null leaves the current filtri reference
                // unchanged; otherwise the given reference is attached through
                // InitializeRelatedReference.
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<filtri>("CarGestModel.filtri_prima_nota_con_filtro_FK1", "filtri", value);
                }
            }
        }

        #endregion
    }
    #endregion
    
    #endregion
    
}
