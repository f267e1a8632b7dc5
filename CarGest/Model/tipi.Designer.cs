// Model entities and assembly-level EDM attributes that the other Model files name: the
// schema attribute makes the entity classes of this assembly the object layer of
// CarGestModel.csdl, and each association below is one the navigation properties use.

using System;
using System.Data.Metadata.Edm;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

[assembly: EdmSchemaAttribute()]
[assembly: EdmRelationshipAttribute("CarGestModel", "categorie_base_categorie_FK1", "categorie_base", RelationshipMultiplicity.ZeroOrOne, typeof(CarGest.Model.categorie_base), "categorie", RelationshipMultiplicity.Many, typeof(CarGest.Model.categorie))]
[assembly: EdmRelationshipAttribute("CarGestModel", "categorie_conti_FK1", "categorie", RelationshipMultiplicity.ZeroOrOne, typeof(CarGest.Model.categorie), "conti", RelationshipMultiplicity.Many, typeof(CarGest.Model.conti))]
[assembly: EdmRelationshipAttribute("CarGestModel", "tipi_conto_conti_FK1", "tipi_conto", RelationshipMultiplicity.ZeroOrOne, typeof(CarGest.Model.tipi_conto), "conti", RelationshipMultiplicity.Many, typeof(CarGest.Model.conti))]
[assembly: EdmRelationshipAttribute("CarGestModel", "conti_parametri_aggiornamento_FK1", "conti", RelationshipMultiplicity.ZeroOrOne, typeof(CarGest.Model.conti), "parametri_aggiornamento", RelationshipMultiplicity.Many, typeof(CarGest.Model.parametri_aggiornamento))]
[assembly: EdmRelationshipAttribute("CarGestModel", "tipi_aggiornamento_parametri_aggiornamento_FK1", "tipi_aggiornamento", RelationshipMultiplicity.ZeroOrOne, typeof(CarGest.Model.tipi_aggiornamento), "parametri_aggiornamento", RelationshipMultiplicity.Many, typeof(CarGest.Model.parametri_aggiornamento))]
[assembly: EdmRelationshipAttribute("CarGestModel", "conti_prima_nota_FK1", "conti", RelationshipMultiplicity.ZeroOrOne, typeof(CarGest.Model.conti), "prima_nota", RelationshipMultiplicity.Many, typeof(CarGest.Model.prima_nota))]
[assembly: EdmRelationshipAttribute("CarGestModel", "conti_prima_nota_con_filtro_FK1", "conti", RelationshipMultiplicity.ZeroOrOne, typeof(CarGest.Model.conti), "prima_nota_con_filtro", RelationshipMultiplicity.Many, typeof(CarGest.Model.prima_nota_con_filtro))]
[assembly: EdmRelationshipAttribute("CarGestModel", "filtri_lavori_con_filtro_FK1", "filtri", RelationshipMultiplicity.ZeroOrOne, typeof(CarGest.Model.filtri), "lavori_con_filtro", RelationshipMultiplicity.Many, typeof(CarGest.Model.lavori_con_filtro))]
[assembly: EdmRelationshipAttribute("CarGestModel", "filtri_prima_nota_con_filtro_FK1", "filtri", RelationshipMultiplicity.ZeroOrOne, typeof(CarGest.Model.filtri), "prima_nota_con_filtro", RelationshipMultiplicity.Many, typeof(CarGest.Model.prima_nota_con_filtro))]

namespace CarGest.Model
{
    #region Entities

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="CarGestModel", Name="tipi_conto")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class tipi_conto : EntityObject
    {
        #region Factory Method

        /// <summary>
        /// Create a new tipi_conto object.
        /// </summary>
        /// <param name="tipo_conto_cod">Initial value of the tipo_conto_cod property.</param>
        public static tipi_conto Createtipi_conto(global::System.Int32 tipo_conto_cod)
        {
            tipi_conto tipi_conto = new tipi_conto();
            tipi_conto.tipo_conto_cod = tipo_conto_cod;
            return tipi_conto;
        }
        #endregion

        #region Primitive Properties

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 tipo_conto_cod
        {
            get
            {
                return _tipo_conto_cod;
            }
            set
            {
                if (_tipo_conto_cod != value)
                {
                    ReportPropertyChanging("tipo_conto_cod");
                    _tipo_conto_cod = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("tipo_conto_cod");
                }
            }
        }
        private global::System.Int32 _tipo_conto_cod;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String tipo_conto_descr
        {
            get
            {
                return _tipo_conto_descr;
            }
            set
            {
                ReportPropertyChanging("tipo_conto_descr");
                _tipo_conto_descr = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("tipo_conto_descr");
            }
        }
        private global::System.String _tipo_conto_descr;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String tipo_conto_note
        {
            get
            {
                return _tipo_conto_note;
            }
            set
            {
                ReportPropertyChanging("tipo_conto_note");
                _tipo_conto_note = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("tipo_conto_note");
            }
        }
        private global::System.String _tipo_conto_note;
        #endregion

        #region Navigation Properties

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("CarGestModel", "tipi_conto_conti_FK1", "conti")]
        public EntityCollection<conti> conti
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<conti>("CarGestModel.tipi_conto_conti_FK1", "conti");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<conti>("CarGestModel.tipi_conto_conti_FK1", "conti", value);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="CarGestModel", Name="tipi_aggiornamento")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class tipi_aggiornamento : EntityObject
    {
        #region Factory Method

        /// <summary>
        /// Create a new tipi_aggiornamento object.
        /// </summary>
        /// <param name="tipo_aggiorna_cod">Initial value of the tipo_aggiorna_cod property.</param>
        public static tipi_aggiornamento Createtipi_aggiornamento(global::System.Int32 tipo_aggiorna_cod)
        {
            tipi_aggiornamento tipi_aggiornamento = new tipi_aggiornamento();
            tipi_aggiornamento.tipo_aggiorna_cod = tipo_aggiorna_cod;
            return tipi_aggiornamento;
        }
        #endregion

        #region Primitive Properties

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 tipo_aggiorna_cod
        {
            get
            {
                return _tipo_aggiorna_cod;
            }
            set
            {
                if (_tipo_aggiorna_cod != value)
                {
                    ReportPropertyChanging("tipo_aggiorna_cod");
                    _tipo_aggiorna_cod = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("tipo_aggiorna_cod");
                }
            }
        }
        private global::System.Int32 _tipo_aggiorna_cod;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String tipo_aggiorna_descr
        {
            get
            {
                return _tipo_aggiorna_descr;
            }
            set
            {
                ReportPropertyChanging("tipo_aggiorna_descr");
                _tipo_aggiorna_descr = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("tipo_aggiorna_descr");
            }
        }
        private global::System.String _tipo_aggiorna_descr;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String tipo_aggiorna_note
        {
            get
            {
                return _tipo_aggiorna_note;
            }
            set
            {
                ReportPropertyChanging("tipo_aggiorna_note");
                _tipo_aggiorna_note = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("tipo_aggiorna_note");
            }
        }
        private global::System.String _tipo_aggiorna_note;
        #endregion

        #region Navigation Properties

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("CarGestModel", "tipi_aggiornamento_parametri_aggiornamento_FK1", "parametri_aggiornamento")]
        public EntityCollection<parametri_aggiornamento> parametri_aggiornamento
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<parametri_aggiornamento>("CarGestModel.tipi_aggiornamento_parametri_aggiornamento_FK1", "parametri_aggiornamento");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<parametri_aggiornamento>("CarGestModel.tipi_aggiornamento_parametri_aggiornamento_FK1", "parametri_aggiornamento", value);
                }
            }
        }
        #endregion
    }

    #endregion
}
