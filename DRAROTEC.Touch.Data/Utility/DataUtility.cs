using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using DRAROTEC.Touch.Data.DAL.Database;

namespace DRAROTEC.Touch.Data.Utility
{
    public static class FileNamesUtility
    {
        /// <summary>The INI of the program with that GUID: %ProgramData%\DRAROTEC\{GUID}\TouchFlow.ini.</summary>
        public static string GetTouchFlowINIFileName(Guid appGuid, StringBuilder sbResMsg)
        {
            if (appGuid == Guid.Empty)
            {
                sbResMsg.Append("Il programma non ha un GUID: impossibile trovare il file INI.");
                return string.Empty;
            }
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "DRAROTEC", appGuid.ToString("B").ToUpperInvariant(), "TouchFlow.ini");
        }
    }

    public static class DataUtility
    {
        /// <summary>The jobs to do that are not in progress (same year and number), in the to-do list's order.</summary>
        public static Commesse GetCommesseDaLavExceptEqualsInLav(Commesse commesseDaLav, Commesse commesseInLav)
        {
            HashSet<long> inLav = new HashSet<long>();
            foreach (Commessa c in commesseInLav)
            {
                inLav.Add(Chiave(c));
            }
            Commesse res = new Commesse(commesseDaLav.OrdRecenti);
            foreach (Commessa c in commesseDaLav)
            {
                if (!inLav.Contains(Chiave(c)))
                {
                    res.Add(c);
                }
            }
            return res;
        }

        private static long Chiave(Commessa c)
        {
            return c.SchedaLavori.DocAnno * 100000000L + c.SchedaLavori.DocNumero;
        }

        /// <summary>
        /// Statements on the associations of the touch database. TER_DOC deletes the links of type
        /// tipo between terminal strIdKey and job strCorrId2, only worker strCorrId1's when given.
        /// </summary>
        public static SqlCommand GetCorrIdSqlCmd(CorrIdSqlCmdTypes cmdType, CorrAssociazioneTypes tipo, string strIdKey, string strCorrId1, string strCorrId2)
        {
            return Db.Cmd("DELETE FROM CorrispondenzeId WHERE Tipo = @Tipo AND IdKey = @K AND (@C1 = '' OR CorrId1 = @C1) AND CorrId2 = @C2",
                          "@Tipo", (int)tipo, "@K", strIdKey ?? string.Empty, "@C1", strCorrId1 ?? string.Empty, "@C2", strCorrId2 ?? string.Empty);
        }
    }
}

namespace DRAROTEC.Touch.Data
{
    /// <summary>
    /// Filters a view of jobs by the text of two search boxes: the plate (spaces ignored) and the
    /// vehicle description, both case-insensitive and contained anywhere; company hours always
    /// stay. Each change of text reapplies the filter and calls back.
    /// </summary>
    public class CommessaSearchFilter
    {
        public delegate void FiltroApplicatoCallBack();

        /// <summary>For each plate box, how to detach the filter working on it: a new filter on the same boxes replaces it.</summary>
        private static readonly ConditionalWeakTable<object, Action> s_Distacchi = new ConditionalWeakTable<object, Action>();

        private readonly ICollectionView m_View;
        private readonly FiltroApplicatoCallBack m_CallBack;
        private string m_strTarga = string.Empty, m_strDescrVeicolo = string.Empty;

        public CommessaSearchFilter(ICollectionView view, TextBox tboxTarga, TextBox tboxDescrVeicolo, FiltroApplicatoCallBack callBack)
        {
            if (s_Distacchi.TryGetValue(tboxTarga, out Action stacca))
            {
                stacca();
                s_Distacchi.Remove(tboxTarga);
            }
            m_View = view;
            m_CallBack = callBack;
            m_strTarga = tboxTarga.Text;
            m_strDescrVeicolo = tboxDescrVeicolo.Text;
            TextChangedEventHandler targaChanged = (s, e) => { m_strTarga = tboxTarga.Text; Applica(); };
            TextChangedEventHandler descrVeicoloChanged = (s, e) => { m_strDescrVeicolo = tboxDescrVeicolo.Text; Applica(); };
            tboxTarga.TextChanged += targaChanged;
            tboxDescrVeicolo.TextChanged += descrVeicoloChanged;
            s_Distacchi.Add(tboxTarga, () => { tboxTarga.TextChanged -= targaChanged; tboxDescrVeicolo.TextChanged -= descrVeicoloChanged; });
            m_View.Filter = o => Accetta(o as Commessa, m_strTarga, m_strDescrVeicolo);
        }

        private void Applica()
        {
            m_View.Refresh();
            m_CallBack?.Invoke();
        }

        public static bool Accetta(Commessa commessa, string strTarga, string strDescrVeicolo)
        {
            if (commessa == null)
            {
                return false;
            }
            if (commessa.IsOreAzienda)
            {
                return true;
            }
            return Contiene(commessa.Veicolo.Targa.Replace(" ", string.Empty), (strTarga ?? string.Empty).Replace(" ", string.Empty)) &&
                   Contiene(commessa.Veicolo.Descrizione, (strDescrVeicolo ?? string.Empty).Trim());
        }

        private static bool Contiene(string strTesto, string strCercato)
        {
            return strCercato.Length == 0 || strTesto.IndexOf(strCercato, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }
    }
}

namespace WandCommonView
{
    /// <summary>How a job of a list was reached: BUTTON, a command button inside its row.</summary>
    public enum ListBoxItemClickSources { BUTTON }

    public static class ListBoxExtensions
    {
        /// <summary>The job of the row holding the element that raised the event; null, with a message, when there is none.</summary>
        public static DRAROTEC.Touch.Data.Commessa GetCommessaSel(this ListBox lb, ListBoxItemClickSources source, RoutedEventArgs e, StringBuilder sbResMsg)
        {
            DependencyObject dob = e.OriginalSource as DependencyObject;
            ListBoxItem lbi = dob == null ? null : ItemsControl.ContainerFromElement(lb, dob) as ListBoxItem;
            DRAROTEC.Touch.Data.Commessa cm = lbi == null ? null : lb.ItemContainerGenerator.ItemFromContainer(lbi) as DRAROTEC.Touch.Data.Commessa;
            if (cm == null)
            {
                sbResMsg.Append("Nessuna lavorazione trovata per il pulsante premuto.");
            }
            return cm;
        }
    }
}
