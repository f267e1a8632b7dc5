// THIS CODE WAS AUTOMATICALLY GENERATED.

using System;
using System.ComponentModel;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace CarGest.Model
{
    #region Entities
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="CarGestModel", Name="lavori_con_filtro")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class lavori_con_filtro : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new lavori_con_filtro object.
        /// </summary>
        /// <param name="lavori_cod">Initial value of the lavori_cod property.</param>
        public static lavori_con_filtro Createlavori_con_filtro(global::System.Int32 lavori_cod)
        {
            lavori_con_filtro lavori_con_filtro = new lavori_con_filtro();
            lavori_con_filtro.lavori_cod = lavori_cod;
            return lavori_con_filtro;
        }
        #endregion

        #region Primitive Properties
    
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
                if (_lavori_cod != value)
                {
                    OnLavori_codChanging(value);
                    ReportPropertyChanging("lavori_cod");
                    _lavori_cod = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("lavori_cod");
                    OnLavori_codChanged();
                }
            }
        }
        private global::System.Int32 _lavori_cod;
        partial void OnLavori_codChanging(global::System.Int32 value);
        partial void OnLavori_codChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.Nullable<global::System.Int32> lavori_anno
        {
            get
            {
                return _lavori_anno;
            }
            set
            {
                OnLavori_annoChanging(value);
                ReportPropertyChanging("lavori_anno");
                _lavori_anno = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("lavori_anno");
                OnLavori_annoChanged();
            }
        }
        private global::System.Nullable<global::System.Int32> _lavori_anno;
        partial void OnLavori_annoChanging(global::System.Nullable<global::System.Int32> value);
        partial void OnLavori_annoChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.Nullable<global::System.Int32> lavori_mese
        {
            get
            {
                return _lavori_mese;
            }
            set
            {
                OnLavori_meseChanging(value);
                ReportPropertyChanging("lavori_mese");
                _lavori_mese = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("lavori_mese");
                OnLavori_meseChanged();
            }
        }
        private global::System.Nullable<global::System.Int32> _lavori_mese;
        partial void OnLavori_meseChanging(global::System.Nullable<global::System.Int32> value);
        partial void OnLavori_meseChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.Nullable<global::System.Int32> lavori_numero
        {
            get
            {
                return _lavori_numero;
            }
            set
            {
                OnLavori_numeroChanging(value);
                ReportPropertyChanging("lavori_numero");
                _lavori_numero = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("lavori_numero");
                OnLavori_numeroChanged();
            }
        }
        private global::System.Nullable<global::System.Int32> _lavori_numero;
        partial void OnLavori_numeroChanging(global::System.Nullable<global::System.Int32> value);
        partial void OnLavori_numeroChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.Nullable<global::System.Double> lavori_tot_ore_preventivate
        {
            get
            {
                return _lavori_tot_ore_preventivate;
            }
            set
            {
                OnLavori_tot_ore_preventivateChanging(value);
                ReportPropertyChanging("lavori_tot_ore_preventivate");
                _lavori_tot_ore_preventivate = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("lavori_tot_ore_preventivate");
                OnLavori_tot_ore_preventivateChanged();
            }
        }
        private global::System.Nullable<global::System.Double> _lavori_tot_ore_preventivate;
        partial void OnLavori_tot_ore_preventivateChanging(global::System.Nullable<global::System.Double> value);
        partial void OnLavori_tot_ore_preventivateChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.Nullable<global::System.Double> lavori_tot_ore_lavorate
        {
            get
            {
                return _lavori_tot_ore_lavorate;
            }
            set
            {
                OnLavori_tot_ore_lavorateChanging(value);
                ReportPropertyChanging("lavori_tot_ore_lavorate");
                _lavori_tot_ore_lavorate = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("lavori_tot_ore_lavorate");
                OnLavori_tot_ore_lavorateChanged();
            }
        }
        private global::System.Nullable<global::System.Double> _lavori_tot_ore_lavorate;
        partial void OnLavori_tot_ore_lavorateChanging(global::System.Nullable<global::System.Double> value);
        partial void OnLavori_tot_ore_lavorateChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.Nullable<global::System.Double> lavori_tot_ore_fatturate
        {
            get
            {
                return _lavori_tot_ore_fatturate;
            }
            set
            {
                OnLavori_tot_ore_fatturateChanging(value);
                ReportPropertyChanging("lavori_tot_ore_fatturate");
                _lavori_tot_ore_fatturate = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("lavori_tot_ore_fatturate");
                OnLavori_tot_ore_fatturateChanged();
            }
        }
        private global::System.Nullable<global::System.Double> _lavori_tot_ore_fatturate;
        partial void OnLavori_tot_ore_fatturateChanging(global::System.Nullable<global::System.Double> value);
        partial void OnLavori_tot_ore_fatturateChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.Nullable<global::System.Double> lavori_tot_ore_presenza
        {
            get
            {
                return _lavori_tot_ore_presenza;
            }
            set
            {
                OnLavori_tot_ore_presenzaChanging(value);
                ReportPropertyChanging("lavori_tot_ore_presenza");
                _lavori_tot_ore_presenza = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("lavori_tot_ore_presenza");
                OnLavori_tot_ore_presenzaChanged();
            }
        }
        private global::System.Nullable<global::System.Double> _lavori_tot_ore_presenza;
        partial void OnLavori_tot_ore_presenzaChanging(global::System.Nullable<global::System.Double> value);
        partial void OnLavori_tot_ore_presenzaChanged();
    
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
                OnLavori_noteChanging(value);
                ReportPropertyChanging("lavori_note");
                _lavori_note = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("lavori_note");
                OnLavori_noteChanged();
            }
        }
        private global::System.String _lavori_note;
        partial void OnLavori_noteChanging(global::System.String value);
        partial void OnLavori_noteChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.Nullable<global::System.Double> lavori_tot_ore_lavorate_non_filtrate
        {
            get
            {
                return _lavori_tot_ore_lavorate_non_filtrate;
            }
            set
            {
                OnLavori_tot_ore_lavorate_non_filtrateChanging(value);
                ReportPropertyChanging("lavori_tot_ore_lavorate_non_filtrate");
                _lavori_tot_ore_lavorate_non_filtrate = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("lavori_tot_ore_lavorate_non_filtrate");
                OnLavori_tot_ore_lavorate_non_filtrateChanged();
            }
        }
        private global::System.Nullable<global::System.Double> _lavori_tot_ore_lavorate_non_filtrate;
        partial void OnLavori_tot_ore_lavorate_non_filtrateChanging(global::System.Nullable<global::System.Double> value);
        partial void OnLavori_tot_ore_lavorate_non_filtrateChanged();
        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("CarGestModel", "filtri_lavori_con_filtro_FK1", "filtri")]
        public filtri filtri
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<filtri>("CarGestModel.filtri_lavori_con_filtro_FK1", "filtri").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<filtri>("CarGestModel.filtri_lavori_con_filtro_FK1", "filtri").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<filtri> filtriReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<filtri>("CarGestModel.filtri_lavori_con_filtro_FK1", "filtri");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<filtri>("CarGestModel.filtri_lavori_con_filtro_FK1", "filtri", value);
                }
            }
        }
        #endregion
    
    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="CarGestModel", Name="parametri")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class parametri : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new parametri object.
        /// </summary>
        /// <param name="param_cod">Initial value of the param_cod property.</param>
        public static parametri Createparametri(global::System.Int32 param_cod)
        {
            parametri parametri = new parametri();
            parametri.param_cod = param_cod;
            return parametri;
        }
        #endregion

        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 param_cod
        {
            get
            {
                return _param_cod;
            }
            set
            {
                if (_param_cod != value)
                {
                    OnParam_codChanging(value);
                    ReportPropertyChanging("param_cod");
                    _param_cod = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("param_cod");
                    OnParam_codChanged();
                }
            }
        }
        private global::System.Int32 _param_cod;
        partial void OnParam_codChanging(global::System.Int32 value);
        partial void OnParam_codChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String param_descr
        {
            get
            {
                return _param_descr;
            }
            set
            {
                OnParam_descrChanging(value);
                ReportPropertyChanging("param_descr");
                _param_descr = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("param_descr");
                OnParam_descrChanged();
            }
        }
        private global::System.String _param_descr;
        partial void OnParam_descrChanging(global::System.String value);
        partial void OnParam_descrChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String param_note
        {
            get
            {
                return _param_note;
            }
            set
            {
                OnParam_noteChanging(value);
                ReportPropertyChanging("param_note");
                _param_note = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("param_note");
                OnParam_noteChanged();
            }
        }
        private global::System.String _param_note;
        partial void OnParam_noteChanging(global::System.String value);
        partial void OnParam_noteChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.Nullable<global::System.Int32> param_valore_int
        {
            get
            {
                return _param_valore_int;
            }
            set
            {
                OnParam_valore_intChanging(value);
                ReportPropertyChanging("param_valore_int");
                _param_valore_int = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("param_valore_int");
                OnParam_valore_intChanged();
            }
        }
        private global::System.Nullable<global::System.Int32> _param_valore_int;
        partial void OnParam_valore_intChanging(global::System.Nullable<global::System.Int32> value);
        partial void OnParam_valore_intChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.Nullable<global::System.Double> param_valore_float
        {
            get
            {
                return _param_valore_float;
            }
            set
            {
                OnParam_valore_floatChanging(value);
                ReportPropertyChanging("param_valore_float");
                _param_valore_float = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("param_valore_float");
                OnParam_valore_floatChanged();
            }
        }
        private global::System.Nullable<global::System.Double> _param_valore_float;
        partial void OnParam_valore_floatChanging(global::System.Nullable<global::System.Double> value);
        partial void OnParam_valore_floatChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String param_valore_string
        {
            get
            {
                return _param_valore_string;
            }
            set
            {
                OnParam_valore_stringChanging(value);
                ReportPropertyChanging("param_valore_string");
                _param_valore_string = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("param_valore_string");
                OnParam_valore_stringChanged();
            }
        }
        private global::System.String _param_valore_string;
        partial void OnParam_valore_stringChanging(global::System.String value);
        partial void OnParam_valore_stringChanged();

        #endregion

    
    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="CarGestModel", Name="parametri_aggiornamento")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class parametri_aggiornamento : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new parametri_aggiornamento object.
        /// </summary>
        /// <param name="param_aggiorna_cod">Initial value of the param_aggiorna_cod property.</param>
        public static parametri_aggiornamento Createparametri_aggiornamento(global::System.Int32 param_aggiorna_cod)
        {
            parametri_aggiornamento parametri_aggiornamento = new parametri_aggiornamento();
            parametri_aggiornamento.param_aggiorna_cod = param_aggiorna_cod;
            return parametri_aggiornamento;
        }
        #endregion

        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 param_aggiorna_cod
        {
            get
            {
                return _param_aggiorna_cod;
            }
            set
            {
                if (_param_aggiorna_cod != value)
                {
                    OnParam_aggiorna_codChanging(value);
                    ReportPropertyChanging("param_aggiorna_cod");
                    _param_aggiorna_cod = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("param_aggiorna_cod");
                    OnParam_aggiorna_codChanged();
                }
            }
        }
        private global::System.Int32 _param_aggiorna_cod;
        partial void OnParam_aggiorna_codChanging(global::System.Int32 value);
        partial void OnParam_aggiorna_codChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String param_aggiorna_descr
        {
            get
            {
                return _param_aggiorna_descr;
            }
            set
            {
                OnParam_aggiorna_descrChanging(value);
                ReportPropertyChanging("param_aggiorna_descr");
                _param_aggiorna_descr = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("param_aggiorna_descr");
                OnParam_aggiorna_descrChanged();
            }
        }
        private global::System.String _param_aggiorna_descr;
        partial void OnParam_aggiorna_descrChanging(global::System.String value);
        partial void OnParam_aggiorna_descrChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String param_aggiorna_note
        {
            get
            {
                return _param_aggiorna_note;
            }
            set
            {
                OnParam_aggiorna_noteChanging(value);
                ReportPropertyChanging("param_aggiorna_note");
                _param_aggiorna_note = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("param_aggiorna_note");
                OnParam_aggiorna_noteChanged();
            }
        }
        private global::System.String _param_aggiorna_note;
        partial void OnParam_aggiorna_noteChanging(global::System.String value);
        partial void OnParam_aggiorna_noteChanged();
        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("CarGestModel", "conti_parametri_aggiornamento_FK1", "conti")]
        public conti conti
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<conti>("CarGestModel.conti_parametri_aggiornamento_FK1", "conti").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<conti>("CarGestModel.conti_parametri_aggiornamento_FK1", "conti").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<conti> contiReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<conti>("CarGestModel.conti_parametri_aggiornamento_FK1", "conti");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<conti>("CarGestModel.conti_parametri_aggiornamento_FK1", "conti", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("CarGestModel", "tipi_aggiornamento_parametri_aggiornamento_FK1", "tipi_aggiornamento")]
        public tipi_aggiornamento tipi_aggiornamento
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tipi_aggiornamento>("CarGestModel.tipi_aggiornamento_parametri_aggiornamento_FK1", "tipi_aggiornamento").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tipi_aggiornamento>("CarGestModel.tipi_aggiornamento_parametri_aggiornamento_FK1", "tipi_aggiornamento").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<tipi_aggiornamento> tipi_aggiornamentoReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tipi_aggiornamento>("CarGestModel.tipi_aggiornamento_parametri_aggiornamento_FK1", "tipi_aggiornamento");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<tipi_aggiornamento>("CarGestModel.tipi_aggiornamento_parametri_aggiornamento_FK1", "tipi_aggiornamento", value);
                }
            }
        }
        #endregion
    
    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="CarGestModel", Name="prima_nota")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class prima_nota : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new prima_nota object.
        /// </summary>
        /// <param name="pn_cod">Initial value of the pn_cod property.</param>
        public static prima_nota Createprima_nota(global::System.Int32 pn_cod)
        {
            prima_nota prima_nota = new prima_nota();
            prima_nota.pn_cod = pn_cod;
            return prima_nota;
        }
        #endregion

        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.Nullable<global::System.Int32> pn_anno
        {
            get
            {
                return _pn_anno;
            }
            set
            {
                OnPn_annoChanging(value);
                ReportPropertyChanging("pn_anno");
                _pn_anno = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("pn_anno");
                OnPn_annoChanged();
            }
        }
        private global::System.Nullable<global::System.Int32> _pn_anno;
        partial void OnPn_annoChanging(global::System.Nullable<global::System.Int32> value);
        partial void OnPn_annoChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.Nullable<global::System.Int32> pn_mese
        {
            get
            {
                return _pn_mese;
            }
            set
            {
                OnPn_meseChanging(value);
                ReportPropertyChanging("pn_mese");
                _pn_mese = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("pn_mese");
                OnPn_meseChanged();
            }
        }
        private global::System.Nullable<global::System.Int32> _pn_mese;
        partial void OnPn_meseChanging(global::System.Nullable<global::System.Int32> value);
        partial void OnPn_meseChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.Nullable<global::System.Decimal> pn_importo_dare
        {
            get
            {
                return _pn_importo_dare;
            }
            set
            {
                OnPn_importo_dareChanging(value);
                ReportPropertyChanging("pn_importo_dare");
                _pn_importo_dare = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("pn_importo_dare");
                OnPn_importo_dareChanged();
            }
        }
        private global::System.Nullable<global::System.Decimal> _pn_importo_dare;
        partial void OnPn_importo_dareChanging(global::System.Nullable<global::System.Decimal> value);
        partial void OnPn_importo_dareChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String pn_note_dare
        {
            get
            {
                return _pn_note_dare;
            }
            set
            {
                OnPn_note_dareChanging(value);
                ReportPropertyChanging("pn_note_dare");
                _pn_note_dare = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("pn_note_dare");
                OnPn_note_dareChanged();
            }
        }
        private global::System.String _pn_note_dare;
        partial void OnPn_note_dareChanging(global::System.String value);
        partial void OnPn_note_dareChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.Nullable<global::System.Decimal> pn_importo_avere
        {
            get
            {
                return _pn_importo_avere;
            }
            set
            {
                OnPn_importo_avereChanging(value);
                ReportPropertyChanging("pn_importo_avere");
                _pn_importo_avere = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("pn_importo_avere");
                OnPn_importo_avereChanged();
            }
        }
        private global::System.Nullable<global::System.Decimal> _pn_importo_avere;
        partial void OnPn_importo_avereChanging(global::System.Nullable<global::System.Decimal> value);
        partial void OnPn_importo_avereChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String pn_note_avere
        {
            get
            {
                return _pn_note_avere;
            }
            set
            {
                OnPn_note_avereChanging(value);
                ReportPropertyChanging("pn_note_avere");
                _pn_note_avere = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("pn_note_avere");
                OnPn_note_avereChanged();
            }
        }
        private global::System.String _pn_note_avere;
        partial void OnPn_note_avereChanging(global::System.String value);
        partial void OnPn_note_avereChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 pn_cod
        {
            get
            {
                return _pn_cod;
            }
            set
            {
                if (_pn_cod != value)
                {
                    OnPn_codChanging(value);
                    ReportPropertyChanging("pn_cod");
                    _pn_cod = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("pn_cod");
                    OnPn_codChanged();
                }
            }
        }
        private global::System.Int32 _pn_cod;
        partial void OnPn_codChanging(global::System.Int32 value);
        partial void OnPn_codChanged();
        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("CarGestModel", "conti_prima_nota_FK1", "conti")]
        public conti conti
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<conti>("CarGestModel.conti_prima_nota_FK1", "conti").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<conti>("CarGestModel.conti_prima_nota_FK1", "conti").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<conti> contiReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<conti>("CarGestModel.conti_prima_nota_FK1", "conti");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<conti>("CarGestModel.conti_prima_nota_FK1", "conti", value);
                }
            }
        }
        #endregion
    
    }
    #endregion
    
}
