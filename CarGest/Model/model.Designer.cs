namespace CarGest.Model {
    using System;
    using System.ComponentModel;
    using System.Data.EntityClient;
    using System.Data.Objects;
    using System.Data.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    public partial class CarGestEntities : ObjectContext {
        private ObjectSet<calendario> _calendario;
        private ObjectSet<categorie> _categorie;
        private ObjectSet<categorie_base> _categorie_base;
        private ObjectSet<conti> _conti;
        private ObjectSet<dati_mercato> _dati_mercato;
        private ObjectSet<lavori> _lavori;
        private ObjectSet<parametri> _parametri;
        private ObjectSet<parametri_aggiornamento> _parametri_aggiornamento;
        private ObjectSet<prima_nota> _prima_nota;
        private ObjectSet<tipi_conto> _tipi_conto;
        private ObjectSet<addetti> _addetti;
        private ObjectSet<filtri> _filtri;
        private ObjectSet<lavori_con_filtro> _lavori_con_filtro;
        private ObjectSet<prima_nota_con_filtro> _prima_nota_con_filtro;
        private ObjectSet<tipi_aggiornamento> _tipi_aggiornamento;
    
        #region Constructors
    
        /// <summary>
        /// Initializes a new CarGestEntities object using the connection string found in the 'CarGestEntities' section of the application configuration file.
        /// </summary>
        public CarGestEntities() : 
                base("name=CarGestEntities", "CarGestEntities") {
        }
    
        /// <summary>
        /// Initialize a new CarGestEntities object.
        /// </summary>
        public CarGestEntities(string connectionString) : 
                base(connectionString, "CarGestEntities") {
        }
    
        /// <summary>
        /// Initialize a new CarGestEntities object.
        /// </summary>
        public CarGestEntities(EntityConnection connection) : 
                base(connection, "CarGestEntities") {
        }

        #endregion

        #region ObjectSet Properties

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<calendario> calendario {
            get {
                if ((_calendario == null)) {
                    _calendario = base.CreateObjectSet<calendario>("calendario");
                }
                return _calendario;
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<categorie> categorie {
            get {
                if ((_categorie == null)) {
                    _categorie = base.CreateObjectSet<categorie>("categorie");
                }
                return _categorie;
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<categorie_base> categorie_base {
            get {
                if ((_categorie_base == null)) {
                    _categorie_base = base.CreateObjectSet<categorie_base>("categorie_base");
                }
                return _categorie_base;
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<conti> conti {
            get {
                if ((_conti == null)) {
                    _conti = base.CreateObjectSet<conti>("conti");
                }
                return _conti;
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<dati_mercato> dati_mercato {
            get {
                if ((_dati_mercato == null)) {
                    _dati_mercato = base.CreateObjectSet<dati_mercato>("dati_mercato");
                }
                return _dati_mercato;
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<lavori> lavori {
            get {
                if ((_lavori == null)) {
                    _lavori = base.CreateObjectSet<lavori>("lavori");
                }
                return _lavori;
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<parametri> parametri {
            get {
                if ((_parametri == null)) {
                    _parametri = base.CreateObjectSet<parametri>("parametri");
                }
                return _parametri;
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<parametri_aggiornamento> parametri_aggiornamento {
            get {
                if ((_parametri_aggiornamento == null)) {
                    _parametri_aggiornamento = base.CreateObjectSet<parametri_aggiornamento>("parametri_aggiornamento");
                }
                return _parametri_aggiornamento;
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<prima_nota> prima_nota {
            get {
                if ((_prima_nota == null)) {
                    _prima_nota = base.CreateObjectSet<prima_nota>("prima_nota");
                }
                return _prima_nota;
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<tipi_conto> tipi_conto {
            get {
                if ((_tipi_conto == null)) {
                    _tipi_conto = base.CreateObjectSet<tipi_conto>("tipi_conto");
                }
                return _tipi_conto;
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<addetti> addetti {
            get {
                if ((_addetti == null)) {
                    _addetti = base.CreateObjectSet<addetti>("addetti");
                }
                return _addetti;
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<filtri> filtri {
            get {
                if ((_filtri == null)) {
                    _filtri = base.CreateObjectSet<filtri>("filtri");
                }
                return _filtri;
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<lavori_con_filtro> lavori_con_filtro {
            get {
                if ((_lavori_con_filtro == null)) {
                    _lavori_con_filtro = base.CreateObjectSet<lavori_con_filtro>("lavori_con_filtro");
                }
                return _lavori_con_filtro;
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<prima_nota_con_filtro> prima_nota_con_filtro {
            get {
                if ((_prima_nota_con_filtro == null)) {
                    _prima_nota_con_filtro = base.CreateObjectSet<prima_nota_con_filtro>("prima_nota_con_filtro");
                }
                return _prima_nota_con_filtro;
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<tipi_aggiornamento> tipi_aggiornamento {
            get {
                if ((_tipi_aggiornamento == null)) {
                    _tipi_aggiornamento = base.CreateObjectSet<tipi_aggiornamento>("tipi_aggiornamento");
                }
                return _tipi_aggiornamento;
            }
        }

        #endregion

        #region AddTo Methods
    
        /// <summary>
        /// Deprecated Method for adding a new object to the calendario EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTocalendario(calendario calendario) {
            base.AddObject("calendario", calendario);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the categorie EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTocategorie(categorie categorie) {
            base.AddObject("categorie", categorie);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the categorie_base EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTocategorie_base(categorie_base categorie_base) {
            base.AddObject("categorie_base", categorie_base);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the conti EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToconti(conti conti) {
            base.AddObject("conti", conti);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the dati_mercato EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTodati_mercato(dati_mercato dati_mercato) {
            base.AddObject("dati_mercato", dati_mercato);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the lavori EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTolavori(lavori lavori) {
            base.AddObject("lavori", lavori);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the parametri EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToparametri(parametri parametri) {
            base.AddObject("parametri", parametri);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the parametri_aggiornamento EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToparametri_aggiornamento(parametri_aggiornamento parametri_aggiornamento) {
            base.AddObject("parametri_aggiornamento", parametri_aggiornamento);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the prima_nota EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToprima_nota(prima_nota prima_nota) {
            base.AddObject("prima_nota", prima_nota);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the tipi_conto EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTotipi_conto(tipi_conto tipi_conto) {
            base.AddObject("tipi_conto", tipi_conto);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the addetti EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToaddetti(addetti addetti) {
            base.AddObject("addetti", addetti);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the filtri EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTofiltri(filtri filtri) {
            base.AddObject("filtri", filtri);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the lavori_con_filtro EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTolavori_con_filtro(lavori_con_filtro lavori_con_filtro) {
            base.AddObject("lavori_con_filtro", lavori_con_filtro);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the prima_nota_con_filtro EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToprima_nota_con_filtro(prima_nota_con_filtro prima_nota_con_filtro) {
            base.AddObject("prima_nota_con_filtro", prima_nota_con_filtro);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the tipi_aggiornamento EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTotipi_aggiornamento(tipi_aggiornamento tipi_aggiornamento) {
            base.AddObject("tipi_aggiornamento", tipi_aggiornamento);
        }

        #endregion
    }
    

    #region Entities
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="CarGestModel", Name="addetti")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class addetti : EntityObject {
        #region Factory Method
    
        /// <summary>
        /// Create a new addetti object.
        /// </summary>
        /// <param name="addetti_anno">Initial value of the addetti_anno property.</param>
        /// <param name="addetti_mese">Initial value of the addetti_mese property.</param>
        public static addetti Createaddetti(int addetti_anno, int addetti_mese) {
            addetti addetti = new addetti();
            addetti.addetti_anno = addetti_anno;
            addetti.addetti_mese = addetti_mese;
            return addetti;
        }

        #endregion

        #region Primitive Properties
        private int _addetti_anno;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public int addetti_anno {
            get {
                return _addetti_anno;
            }
            set {
                if (_addetti_anno != value) {
                    ReportPropertyChanging("addetti_anno");
                    _addetti_anno = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("addetti_anno");
                }
            }
        }
        private int _addetti_mese;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public int addetti_mese {
            get {
                return _addetti_mese;
            }
            set {
                if (_addetti_mese != value) {
                    ReportPropertyChanging("addetti_mese");
                    _addetti_mese = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("addetti_mese");
                }
            }
        }
        private Nullable<double> _addetti_numero;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<double> addetti_numero {
            get {
                return _addetti_numero;
            }
            set {
                ReportPropertyChanging("addetti_numero");
                _addetti_numero = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("addetti_numero");
            }
        }
        private string _addetti_note;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string addetti_note {
            get {
                return _addetti_note;
            }
            set {
                ReportPropertyChanging("addetti_note");
                _addetti_note = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("addetti_note");
            }
        }

        #endregion
    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="CarGestModel", Name="calendario")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class calendario : EntityObject {
        #region Factory Method
    
        /// <summary>
        /// Create a new calendario object.
        /// </summary>
        /// <param name="calendario_giorno">Initial value of the calendario_giorno property.</param>
        public static calendario Createcalendario(global::System.DateTime calendario_giorno) {
            calendario calendario = new calendario();
            calendario.calendario_giorno = calendario_giorno;
            return calendario;
        }

        #endregion

        #region Primitive Properties
        private global::System.DateTime _calendario_giorno;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.DateTime calendario_giorno {
            get {
                return _calendario_giorno;
            }
            set {
                if (_calendario_giorno != value) {
                    ReportPropertyChanging("calendario_giorno");
                    _calendario_giorno = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("calendario_giorno");
                }
            }
        }
        private string _calendario_note;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string calendario_note {
            get {
                return _calendario_note;
            }
            set {
                ReportPropertyChanging("calendario_note");
                _calendario_note = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("calendario_note");
            }
        }
        private Nullable<double> _calendario_ore_giornata_lavorativa;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<double> calendario_ore_giornata_lavorativa {
            get {
                return _calendario_ore_giornata_lavorativa;
            }
            set {
                ReportPropertyChanging("calendario_ore_giornata_lavorativa");
                _calendario_ore_giornata_lavorativa = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("calendario_ore_giornata_lavorativa");
            }
        }

        #endregion
    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="CarGestModel", Name="categorie")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class categorie : EntityObject {
        #region Factory Method
    
        /// <summary>
        /// Create a new categorie object.
        /// </summary>
        /// <param name="cat_cod">Initial value of the cat_cod property.</param>
        public static categorie Createcategorie(int cat_cod) {
            categorie categorie = new categorie();
            categorie.cat_cod = cat_cod;
            return categorie;
        }

        #endregion

        #region Primitive Properties
        private int _cat_cod;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public int cat_cod {
            get {
                return _cat_cod;
            }
            set {
                if (_cat_cod != value) {
                    ReportPropertyChanging("cat_cod");
                    _cat_cod = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("cat_cod");
                }
            }
        }
        private string _cat_descr;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string cat_descr {
            get {
                return _cat_descr;
            }
            set {
                ReportPropertyChanging("cat_descr");
                _cat_descr = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("cat_descr");
            }
        }
        private string _cat_note;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string cat_note {
            get {
                return _cat_note;
            }
            set {
                ReportPropertyChanging("cat_note");
                _cat_note = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("cat_note");
            }
        }

        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("CarGestModel", "categorie_base_categorie_FK1", "categorie_base")]
        public categorie_base categorie_base {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<categorie_base>("CarGestModel.categorie_base_categorie_FK1", "categorie_base").Value;
            }
            set {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<categorie_base>("CarGestModel.categorie_base_categorie_FK1", "categorie_base").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<categorie_base> categorie_baseReference {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<categorie_base>("CarGestModel.categorie_base_categorie_FK1", "categorie_base");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<categorie_base>("CarGestModel.categorie_base_categorie_FK1", "categorie_base", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("CarGestModel", "categorie_conti_FK1", "conti")]
        public EntityCollection<conti> conti {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<conti>("CarGestModel.categorie_conti_FK1", "conti");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<conti>("CarGestModel.categorie_conti_FK1", "conti", value);
                }
            }
        }

        #endregion
    }

    #endregion
}
