/*
 * Defines four tracked entity types for an Entity Framework object model: categorie_base, conti,
 * dati_mercato and filtri, each deriving from EntityObject. Each type is built through a static
 * factory that sets only its integer key. Each scalar setter runs a fixed sequence: a partial
 * Changing hook, ReportPropertyChanging, the validated field write, ReportPropertyChanged, then a
 * partial Changed hook, so an attached context and any property-change listeners see the edit. Key
 * setters skip that sequence when the value is unchanged, while the other scalar setters always
 * run it. Navigation properties keep no fields of their own and read and write relationship ends
 * through the RelationshipManager, using association name strings that must match the CarGestModel
 * model.
 */
namespace CarGest.Model
{
    #region Entities
    #region categorie_base

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="CarGestModel", Name="categorie_base")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    public partial class categorie_base : global::System.Data.Objects.DataClasses.EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new categorie_base object.
        /// </summary>
        /// <param name="cat_base_cod">Initial value of the cat_base_cod property.</param>
        public static categorie_base Createcategorie_base(global::System.Int32 cat_base_cod)
        {
            // Starts from a fresh instance whose key field holds the int default 0, whose string
            // properties are null and whose categorie collection is empty.
            categorie_base categorie_base = new categorie_base();
            // Assigned through the property, not the field, so hooks and notifications run, except
            // when the key is 0: Createcategorie_base(0) meets the setter's equality check against
            // the default 0 and raises nothing, while Createcategorie_base(4) runs both hooks with
            // 4.
            categorie_base.cat_base_cod = cat_base_cod;
            // The returned object belongs to no context, so nothing tracks it until a caller adds
            // it to one.
            return categorie_base;
        }

        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int32 cat_base_cod
        {
            get
            {
                // Returns the stored key directly; the value is whatever the factory, a setter
                // call or the framework while materializing a row last wrote.
                return this._cat_base_cod;
            }
            set
            {
                // Equality guard: writing the key it already holds (say 7 over 7) returns at once,
                // so no hook runs and no change is reported to a tracking context.
                if (this._cat_base_cod != value)
                {
                    // Runs before anything is reported or stored, while the field still holds the
                    // old key; if no part of this partial class implements the hook, the call does
                    // nothing.
                    this.Oncat_base_codChanging(value);
                    // Tells the change tracker and PropertyChanging listeners the key is about to
                    // change; for an entity a context already tracks as unchanged or modified, the
                    // framework rejects key edits here by throwing, so the field keeps its old
                    // value.
                    this.ReportPropertyChanging("cat_base_cod");
                    // SetValidValue on a non-nullable Int32 hands the value back unchanged, so any
                    // int is accepted as a key here, including 0 and negative numbers.
                    this._cat_base_cod = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    // Reported only after the field is written, so a listener that reads
                    // cat_base_cod on this notification sees the new key.
                    this.ReportPropertyChanged("cat_base_cod");
                    // Last step of the sequence: an implementation of this hook sees the value
                    // already stored and all notifications already raised.
                    this.Oncat_base_codChanged();
                }
            }
        }
        /// <summary>
        /// Backing store for the key; writing it directly would bypass both hooks and the change
        /// notifications, leaving a tracking context unaware of the edit.
        /// </summary>
        private global::System.Int32 _cat_base_cod;
        /// <summary>
        /// Declared without a body; another part of the partial class may implement it to inspect
        /// the proposed key before it is stored.
        /// </summary>
        partial void Oncat_base_codChanging(global::System.Int32 value);
        partial void Oncat_base_codChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String cat_base_descr
        {
            get
            {
                return this._cat_base_descr;
            }
            set
            {
                // Unlike the key setter there is no equality guard, so assigning the current
                // description again still raises both hooks and both notifications.
                this.Oncat_base_descrChanging(value);
                this.ReportPropertyChanging("cat_base_descr");
                // The true argument marks the column as nullable, so null is stored as is instead
                // of being rejected; any other string passes through unchanged.
                this._cat_base_descr = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("cat_base_descr");
                this.Oncat_base_descrChanged();
            }
        }
        /// <summary>
        /// Null until set; the factory never assigns it.
        /// </summary>
        private global::System.String _cat_base_descr;
        partial void Oncat_base_descrChanging(global::System.String value);
        partial void Oncat_base_descrChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String cat_base_note
        {
            get
            {
                return this._cat_base_note;
            }
            set
            {
                // Same sequence as the description, with no check against the current value before
                // the hooks and notifications run.
                this.Oncat_base_noteChanging(value);
                this.ReportPropertyChanging("cat_base_note");
                // Null is allowed by the true flag; the setter enforces no length limit on the
                // note.
                this._cat_base_note = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("cat_base_note");
                this.Oncat_base_noteChanged();
            }
        }
        private global::System.String _cat_base_note;
        partial void Oncat_base_noteChanging(global::System.String value);
        partial void Oncat_base_noteChanged();

        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("CarGestModel", "categorie_base_categorie_FK1", "categorie")]
        public global::System.Data.Objects.DataClasses.EntityCollection<categorie> categorie
        {
            get
            {
                // Asks the RelationshipManager for the categorie end of association
                // categorie_base_categorie_FK1; adding to or removing from the returned collection
                // changes the relationship itself, and the qualified name string must match the
                // model's association or the lookup fails at run time.
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedCollection<categorie>("CarGestModel.categorie_base_categorie_FK1", "categorie");
            }
            set
            {
                // A null collection is ignored, leaving the current one in place; a non-null one
                // goes to InitializeRelatedCollection, which is how a collection rebuilt by the
                // data contract serializer is attached to this entity.
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedCollection<categorie>("CarGestModel.categorie_base_categorie_FK1", "categorie", value);
                }
            }
        }

        #endregion
    }
    
    #endregion
    
    #region conti

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="CarGestModel", Name="conti")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    public partial class conti : global::System.Data.Objects.DataClasses.EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new conti object.
        /// </summary>
        /// <param name="conto_cod">Initial value of the conto_cod property.</param>
        public static conti Createconti(global::System.Int32 conto_cod)
        {
            // Fresh conti with the default key 0, null description and note, no categorie or
            // tipi_conto reference and empty collections.
            conti conti = new conti();
            // Createconti(12) runs the key setter's full sequence with 12, whereas Createconti(0)
            // is stopped by the equality guard because the field already holds 0.
            conti.conto_cod = conto_cod;
            return conti;
        }

        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int32 conto_cod
        {
            get
            {
                return this._conto_cod;
            }
            set
            {
                // For a conti holding conto_cod 3, setting 3 again does nothing; setting 9 runs
                // the five steps below in order, ending with the field at 9.
                if (this._conto_cod != value)
                {
                    this.Onconto_codChanging(value);
                    this.ReportPropertyChanging("conto_cod");
                    // Every int passes validation, so uniqueness of conto_cod is not checked by
                    // this setter.
                    this._conto_cod = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("conto_cod");
                    this.Onconto_codChanged();
                }
            }
        }
        /// <summary>
        /// Key backing field; every edit should go through the property so the tracker hears of it.
        /// </summary>
        private global::System.Int32 _conto_cod;
        partial void Onconto_codChanging(global::System.Int32 value);
        partial void Onconto_codChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String conto_descr
        {
            get
            {
                return this._conto_descr;
            }
            set
            {
                // The Changing hook receives the proposed description while the field still holds
                // the old one, so an implementation can compare the two.
                this.Onconto_descrChanging(value);
                this.ReportPropertyChanging("conto_descr");
                // Null is accepted because of the true flag; repeated assignments of the same text
                // are still reported as changes.
                this._conto_descr = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("conto_descr");
                this.Onconto_descrChanged();
            }
        }
        private global::System.String _conto_descr;
        partial void Onconto_descrChanging(global::System.String value);
        partial void Onconto_descrChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String conto_note
        {
            get
            {
                return this._conto_note;
            }
            set
            {
                this.Onconto_noteChanging(value);
                this.ReportPropertyChanging("conto_note");
                // Same nullable string handling as conto_descr: null allowed and no comparison
                // with the current note.
                this._conto_note = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("conto_note");
                this.Onconto_noteChanged();
            }
        }
        /// <summary>
        /// Null until set; the factory leaves it unassigned.
        /// </summary>
        private global::System.String _conto_note;
        partial void Onconto_noteChanging(global::System.String value);
        partial void Onconto_noteChanged();

        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("CarGestModel", "categorie_conti_FK1", "categorie")]
        public global::CarGest.Model.categorie categorie
        {
            get
            {
                // Returns the Value of the categorie reference end of categorie_conti_FK1, which
                // is null when no categorie is related or, with lazy loading off, when the related
                // entity has not been loaded.
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<global::CarGest.Model.categorie>("CarGestModel.categorie_conti_FK1", "categorie").Value;
            }
            // Setting Value replaces the related categorie on this single-valued end; assigning
            // null removes the relationship instead of throwing.
            set
            {
                ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<global::CarGest.Model.categorie>("CarGestModel.categorie_conti_FK1", "categorie").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.ComponentModel.Browsable(false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Objects.DataClasses.EntityReference<global::CarGest.Model.categorie> categorieReference
        {
            get
            {
                // Exposes the EntityReference itself rather than its Value, which is what calls
                // such as Load, IsLoaded or reading the EntityKey need; Browsable(false) hides it
                // from property grids.
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<global::CarGest.Model.categorie>("CarGestModel.categorie_conti_FK1", "categorie");
            }
            set
            {
                // Null is ignored; a non-null reference is installed through
                // InitializeRelatedReference, the path taken when the data contract serializer
                // restores this member.
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedReference<global::CarGest.Model.categorie>("CarGestModel.categorie_conti_FK1", "categorie", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("CarGestModel", "conti_parametri_aggiornamento_FK1", "parametri_aggiornamento")]
        public global::System.Data.Objects.DataClasses.EntityCollection<global::CarGest.Model.parametri_aggiornamento> parametri_aggiornamento
        {
            get
            {
                // Live collection over conti_prima_nota_FK1's counterpart
                // conti_parametri_aggiornamento_FK1; adding to or removing from it changes which
                // parametri_aggiornamento entities this conti is related to.
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedCollection<global::CarGest.Model.parametri_aggiornamento>("CarGestModel.conti_parametri_aggiornamento_FK1", "parametri_aggiornamento");
            }
            set
            {
                // Null leaves the existing collection untouched; only a non-null collection is
                // passed on for initialization.
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedCollection<global::CarGest.Model.parametri_aggiornamento>("CarGestModel.conti_parametri_aggiornamento_FK1", "parametri_aggiornamento", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("CarGestModel", "conti_prima_nota_FK1", "prima_nota")]
        public global::System.Data.Objects.DataClasses.EntityCollection<global::CarGest.Model.prima_nota> prima_nota
        {
            get
            {
                // Collection end of conti_prima_nota_FK1; it starts empty on a new conti and holds
                // only what was loaded, attached or added, not necessarily every related row in
                // the database.
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedCollection<global::CarGest.Model.prima_nota>("CarGestModel.conti_prima_nota_FK1", "prima_nota");
            }
            set
            {
                // Same null guard as the other collection setters, so assigning null never clears
                // the relationship.
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedCollection<global::CarGest.Model.prima_nota>("CarGestModel.conti_prima_nota_FK1", "prima_nota", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("CarGestModel", "tipi_conto_conti_FK1", "tipi_conto")]
        public global::CarGest.Model.tipi_conto tipi_conto
        {
            get
            {
                // Second single-valued end on conti, through tipi_conto_conti_FK1; it works like
                // categorie, so a conti relates to one categorie and one tipi_conto independently
                // of each other.
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<global::CarGest.Model.tipi_conto>("CarGestModel.tipi_conto_conti_FK1", "tipi_conto").Value;
            }
            // Assigning a tipi_conto swaps the related end; assigning null detaches the
            // relationship for this conti.
            set
            {
                ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<global::CarGest.Model.tipi_conto>("CarGestModel.tipi_conto_conti_FK1", "tipi_conto").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.ComponentModel.Browsable(false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Objects.DataClasses.EntityReference<global::CarGest.Model.tipi_conto> tipi_contoReference
        {
            get
            {
                // Returns the reference object for tipi_conto_conti_FK1 without dereferencing it,
                // so its key can be read even when the tipi_conto entity is not loaded.
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<global::CarGest.Model.tipi_conto>("CarGestModel.tipi_conto_conti_FK1", "tipi_conto");
            }
            set
            {
                // A null reference is ignored so the existing end stays in place.
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedReference<global::CarGest.Model.tipi_conto>("CarGestModel.tipi_conto_conti_FK1", "tipi_conto", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("CarGestModel", "conti_prima_nota_con_filtro_FK1", "prima_nota_con_filtro")]
        public global::System.Data.Objects.DataClasses.EntityCollection<global::CarGest.Model.prima_nota_con_filtro> prima_nota_con_filtro
        {
            get
            {
                // The same prima_nota_con_filtro type is also reached from filtri through
                // filtri_prima_nota_con_filtro_FK1; the two collections are separate relationship
                // ends and this code does not keep them in step.
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedCollection<global::CarGest.Model.prima_nota_con_filtro>("CarGestModel.conti_prima_nota_con_filtro_FK1", "prima_nota_con_filtro");
            }
            set
            {
                // Only a non-null collection is handed to InitializeRelatedCollection; null leaves
                // the current collection as it is.
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedCollection<global::CarGest.Model.prima_nota_con_filtro>("CarGestModel.conti_prima_nota_con_filtro_FK1", "prima_nota_con_filtro", value);
                }
            }
        }

        #endregion
    }
    
    #endregion
    
    #region dati_mercato

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="CarGestModel", Name="dati_mercato")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    public partial class dati_mercato : global::System.Data.Objects.DataClasses.EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new dati_mercato object.
        /// </summary>
        /// <param name="dato_cod">Initial value of the dato_cod property.</param>
        public static dati_mercato Createdati_mercato(global::System.Int32 dato_cod)
        {
            // New dati_mercato whose description, note and all three value properties start null.
            dati_mercato dati_mercato = new dati_mercato();
            // Createdati_mercato(0) skips the key setter's notifications because the field already
            // holds 0; any other key runs the full sequence.
            dati_mercato.dato_cod = dato_cod;
            return dati_mercato;
        }

        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int32 dato_cod
        {
            get
            {
                return this._dato_cod;
            }
            set
            {
                // Equality guard on the key: same value, no hooks or notifications; different
                // value, the five steps below in order.
                if (this._dato_cod != value)
                {
                    this.Ondato_codChanging(value);
                    this.ReportPropertyChanging("dato_cod");
                    // SetValidValue passes any int through, so the key is not range-checked here.
                    this._dato_cod = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("dato_cod");
                    this.Ondato_codChanged();
                }
            }
        }
        /// <summary>
        /// Key backing field; writing it directly would skip change reporting.
        /// </summary>
        private global::System.Int32 _dato_cod;
        partial void Ondato_codChanging(global::System.Int32 value);
        partial void Ondato_codChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String dato_descr
        {
            get
            {
                return this._dato_descr;
            }
            set
            {
                // No equality check precedes this hook, so each assignment of dato_descr runs it,
                // even with an unchanged value.
                this.Ondato_descrChanging(value);
                this.ReportPropertyChanging("dato_descr");
                // The true flag lets null through as a valid description.
                this._dato_descr = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("dato_descr");
                this.Ondato_descrChanged();
            }
        }
        private global::System.String _dato_descr;
        partial void Ondato_descrChanging(global::System.String value);
        partial void Ondato_descrChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String dato_note
        {
            get
            {
                return this._dato_note;
            }
            set
            {
                this.Ondato_noteChanging(value);
                this.ReportPropertyChanging("dato_note");
                // Null is accepted for the note and no length limit is applied by the setter.
                this._dato_note = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("dato_note");
                this.Ondato_noteChanged();
            }
        }
        private global::System.String _dato_note;
        partial void Ondato_noteChanging(global::System.String value);
        partial void Ondato_noteChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<global::System.Int32> dato_valore_int
        {
            get
            {
                // Returns the nullable int as stored; HasValue is false until a value is assigned
                // or loaded.
                return this._dato_valore_int;
            }
            set
            {
                // The int, double and string value properties are independent: setting one does
                // not clear the others, so an entity can hold all three at once or none of them.
                this.Ondato_valore_intChanging(value);
                this.ReportPropertyChanging("dato_valore_int");
                // SetValidValue on Nullable<Int32> passes any value through, null included, so no
                // range check applies here.
                this._dato_valore_int = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("dato_valore_int");
                this.Ondato_valore_intChanged();
            }
        }
        /// <summary>
        /// Null by default, since the factory does not set it.
        /// </summary>
        private global::System.Nullable<global::System.Int32> _dato_valore_int;
        partial void Ondato_valore_intChanging(global::System.Nullable<global::System.Int32> value);
        partial void Ondato_valore_intChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<global::System.Double> dato_valore_float
        {
            get
            {
                return this._dato_valore_float;
            }
            set
            {
                // Like the int value, the setter does not compare against the current double
                // before raising hooks and notifications.
                this.Ondato_valore_floatChanging(value);
                this.ReportPropertyChanging("dato_valore_float");
                // Any double, null included, is stored in the field as given; no range or
                // precision check happens in this setter.
                this._dato_valore_float = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("dato_valore_float");
                this.Ondato_valore_floatChanged();
            }
        }
        /// <summary>
        /// Null by default; callers reading it must handle the missing-value case.
        /// </summary>
        private global::System.Nullable<global::System.Double> _dato_valore_float;
        partial void Ondato_valore_floatChanging(global::System.Nullable<global::System.Double> value);
        partial void Ondato_valore_floatChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String dato_valore_string
        {
            get
            {
                return this._dato_valore_string;
            }
            set
            {
                this.Ondato_valore_stringChanging(value);
                this.ReportPropertyChanging("dato_valore_string");
                // Null or any string is accepted because of the true flag; no length limit is
                // enforced by this setter.
                this._dato_valore_string = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("dato_valore_string");
                this.Ondato_valore_stringChanged();
            }
        }
        /// <summary>
        /// Null by default, independent of the int and double value fields.
        /// </summary>
        private global::System.String _dato_valore_string;
        partial void Ondato_valore_stringChanging(global::System.String value);
        partial void Ondato_valore_stringChanged();

        #endregion

    }
    
    #endregion
    
    
    #region filtri

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="CarGestModel", Name="filtri")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    public partial class filtri : global::System.Data.Objects.DataClasses.EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new filtri object.
        /// </summary>
        /// <param name="filtro_cod">Initial value of the filtro_cod property.</param>
        public static filtri Createfiltri(global::System.Int32 filtro_cod)
        {
            // New filtri with the default key 0, null description and note and empty
            // lavori_con_filtro and prima_nota_con_filtro collections.
            filtri filtri = new filtri();
            // Createfiltri(5) runs the key setter's hooks with 5, while Createfiltri(0) leaves
            // them unrun because the field already holds 0.
            filtri.filtro_cod = filtro_cod;
            return filtri;
        }

        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int32 filtro_cod
        {
            get
            {
                return this._filtro_cod;
            }
            set
            {
                // Equality guard: an unchanged key raises nothing, so a context sees no change for
                // it.
                if (this._filtro_cod != value)
                {
                    this.Onfiltro_codChanging(value);
                    this.ReportPropertyChanging("filtro_cod");
                    // Any int passes SetValidValue unchanged, so the setter does no uniqueness or
                    // range checking.
                    this._filtro_cod = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("filtro_cod");
                    this.Onfiltro_codChanged();
                }
            }
        }
        /// <summary>
        /// Backing field for the key; edits should go through the property so hooks and tracking
        /// run.
        /// </summary>
        private global::System.Int32 _filtro_cod;
        partial void Onfiltro_codChanging(global::System.Int32 value);
        partial void Onfiltro_codChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String filtro_descr
        {
            get
            {
                return this._filtro_descr;
            }
            set
            {
                // No equality check comes first, so setting the same description twice reports two
                // changes.
                this.Onfiltro_descrChanging(value);
                this.ReportPropertyChanging("filtro_descr");
                // The true argument lets null be stored for the description.
                this._filtro_descr = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("filtro_descr");
                this.Onfiltro_descrChanged();
            }
        }
        private global::System.String _filtro_descr;
        partial void Onfiltro_descrChanging(global::System.String value);
        partial void Onfiltro_descrChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String filtro_note
        {
            get
            {
                return this._filtro_note;
            }
            set
            {
                this.Onfiltro_noteChanging(value);
                this.ReportPropertyChanging("filtro_note");
                // Null is allowed for the note, just as for the description.
                this._filtro_note = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("filtro_note");
                this.Onfiltro_noteChanged();
            }
        }
        /// <summary>
        /// Null until assigned; the factory does not touch it.
        /// </summary>
        private global::System.String _filtro_note;
        partial void Onfiltro_noteChanging(global::System.String value);
        partial void Onfiltro_noteChanged();

        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("CarGestModel", "filtri_lavori_con_filtro_FK1", "lavori_con_filtro")]
        public global::System.Data.Objects.DataClasses.EntityCollection<global::CarGest.Model.lavori_con_filtro> lavori_con_filtro
        {
            get
            {
                // Collection end of filtri_lavori_con_filtro_FK1; it contains only related
                // lavori_con_filtro entities that were loaded, attached or added, not necessarily
                // all stored ones.
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedCollection<global::CarGest.Model.lavori_con_filtro>("CarGestModel.filtri_lavori_con_filtro_FK1", "lavori_con_filtro");
            }
            set
            {
                // Null leaves the current collection untouched; a non-null one is attached through
                // InitializeRelatedCollection, as happens on deserialization.
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedCollection<global::CarGest.Model.lavori_con_filtro>("CarGestModel.filtri_lavori_con_filtro_FK1", "lavori_con_filtro", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("CarGestModel", "filtri_prima_nota_con_filtro_FK1", "prima_nota_con_filtro")]
        public global::System.Data.Objects.DataClasses.EntityCollection<global::CarGest.Model.prima_nota_con_filtro> prima_nota_con_filtro
        {
            get
            {
                // Collection end of filtri_prima_nota_con_filtro_FK1, separate from the
                // conti_prima_nota_con_filtro_FK1 collection on conti even though both hold
                // prima_nota_con_filtro entities.
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedCollection<global::CarGest.Model.prima_nota_con_filtro>("CarGestModel.filtri_prima_nota_con_filtro_FK1", "prima_nota_con_filtro");
            }
            set
            {
                // Null is ignored, so this setter can never empty the relationship; removal has to
                // go through the collection returned by the getter.
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedCollection<global::CarGest.Model.prima_nota_con_filtro>("CarGestModel.filtri_prima_nota_con_filtro_FK1", "prima_nota_con_filtro", value);
                }
            }
        }

        #endregion
    }
    
    #endregion
    #endregion
}
