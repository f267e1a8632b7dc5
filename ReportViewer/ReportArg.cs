/*
 * Turns the seventh command-line argument into typed report parameters and holds all command-line
 * values as process-wide static fields. Program's Main fills the Arguments fields and, when that
 * argument lacks the selection-formula marker, calls ReadReportArgs, a one-pass character state
 * machine that appends a ReportArg to reportArgs for each tuple closed by ')'. ReportViewerForm
 * reads these fields when the form loads, to connect the report, set its parameters or selection
 * formula and choose between viewing and silent PDF export.
 */
using System;
using System.Collections.Generic;

namespace ReportViewer
{
    /// <summary>
    /// One report parameter as read from the command line; all three parts stay text until
    /// ReportViewerForm converts the value while setting the parameter.
    /// </summary>
    public class ReportArg
    {
        /// <summary>
        /// ReportViewerForm matches this case-insensitively against datetime, int and decimal; a
        /// value that fails to parse as its type is not set, and any other type passes the value on
        /// as a string.
        /// </summary>
        public string m_sType;
        /// <summary>
        /// Parameter field name in the report; the form sets a parameter only when the report's
        /// ParameterFields lookup for this name is not null.
        /// </summary>
        public string m_sName;
        /// <summary>
        /// Quoted values arrive without their quotes or escape backslashes; unquoted values keep
        /// their digits and any '.', '-' or '/' exactly as written.
        /// </summary>
        public string m_sValue;

        /// <summary>
        /// Leaves every part empty rather than null.
        /// </summary>
        public ReportArg()
        {
            m_sType = "";
            m_sName = "";
            m_sValue = "";
        }

        public ReportArg(string type, string name, string value)
        {
            m_sType = type;
            m_sName = name;
            m_sValue = value;
        }
    }

    // argomenti passati all' eseguibile in input
    internal static class Arguments
    {
        // percorso del file .rpt da visualizzare
        public static string m_sReportFileName = "";
        // nome del server SQL Server
        public static string m_sSqlServerName = "";
        // nome del database del server SQL Server
        public static string m_sDatabaseName = "";
        // user della connessione al server SQL Server
        public static string m_sUserId = "";
        // password della connessione al server SQL Server
        public static string m_sPassword = "";
        // toolbar del viewer
        public static string m_sToolPanelView = "0";
        // pulsanti di visibili nella toolbar del viewer
        public static string m_sButtonShow = "";
        // esporta in pdf nel percorso sPathFileName
        public static String m_sExportPathFileName = "";
        // elenco parametri di input del report del tipo: "(tipo, nome, "valorestringa"), (tipo, nome, "valorestringa"), ..."
        // fornito da riga di comando "(int,PosReport_cbt_id,96975)"
        public static string m_sReportArgs = "";
        // fornito da riga di comando scritto come: "(SelectionFormulaType, SelectionFormulaName,{cbt_data} = 2007-09-04 And {cbt_data} = 2007-09-04 And {cbt_cab_id} = 32)"
        public static string m_sSelectionFormula = "";

        /// <summary>
        /// Filled only by ReadReportArgs, in input order; read by ReportViewerForm only when no
        /// selection formula was given, and searched for a name containing ord_cod to pick the PDF
        /// attachment's file name.
        /// </summary>
        public static List<ReportArg> reportArgs = new List<ReportArg>();


        // formato della stringa: "(tipo, nome, "valorestringa"), (tipo, nome, "valorestringa"), (tipo, nome, "valorestringa")"
        public static void ReadReportArgs()
        {
            // State -1 marks a rejected character and ends the scan; tuples closed before it stay
            // in reportArgs, and a tuple still open when the text ends is dropped, since a
            // ReportArg is added only on its closing ')'. Each call appends without clearing the
            // list.
            int state = 0;
            int idxChar = 0;
            string type = "";
            string name = "";
            string value = "";

            // Trace of (int,PosReport_cbt_id,96975): '(' gives state 1, 'i' moves to 2, 'n' and
            // 't' extend the type to int, ',' gives 4, 'P' moves to 5 and the name grows until ','
            // gives 7, '9' moves to 82, the digits build 96975, and ')' adds (int,
            // PosReport_cbt_id, 96975) and moves to 10.
            while (idxChar < m_sReportArgs.Length)
            {
                char ch = m_sReportArgs[idxChar];

                // nulla
                if (state == 0)
                {
                    // Opening a tuple resets type, name and value, since the previous tuple left
                    // them filled.
                    if (ch == '(')
                    {
                        state = 1;
                        type = "";
                        name = "";
                        value = "";
                    }
                    else if (!Char.IsWhiteSpace(ch))
                    {
                        // Anything but whitespace or '(' outside a tuple, such as a second comma
                        // between tuples, stops the whole parse.
                        state = -1; // NOT_ACCEPTED
                        break; // esce dal ciclo
                    }
                }
                // {spazi *} tipo...
                else if (state == 1)
                {
                    if (!Char.IsWhiteSpace(ch))
                    {
                        if (Char.IsLetterOrDigit(ch))
                        {
                            type += ch;
                            state = 2;
                        }
                        else
                        {
                            state = -1; // NOT_ACCEPTED
                            break; // esce dal ciclo
                        }
                    }
                }
                // tipo...
                else if (state == 2)
                {
                    if (Char.IsLetterOrDigit(ch))
                    {
                        type += ch;
                    }
                    else if (Char.IsWhiteSpace(ch))
                    {
                        // Whitespace ends the type, so a type written as date time fails in state
                        // 3 when 't' is not a comma.
                        state = 3;
                    }
                    else if (ch == ',')
                    {
                        state = 4;
                    }
                    else
                    {
                        state = -1; // NOT_ACCEPTED
                        break; // esce dal ciclo
                    }
                }
                // {,} {spazi *}...
                else if (state == 3)
                {
                    if (!Char.IsWhiteSpace(ch))
                    {
                        if (ch == ',')
                        {
                            state = 4;
                        }
                        else
                        {
                            state = -1; // NOT_ACCEPTED
                            break; // esce dal ciclo
                        }
                    }
                }
                // {,} {spazi *} nome...
                else if (state == 4)
                {
                    if (!Char.IsWhiteSpace(ch))
                    {
                        // Names also allow '_' and '@', so a parameter written as @cbt_id is
                        // accepted.
                        if (Char.IsLetterOrDigit(ch) || ch == '_' || ch == '@')
                        {
                            name += ch;
                            state = 5;
                        }
                        else
                        {
                            state = -1; // NOT_ACCEPTED
                            break; // esce dal ciclo
                        }
                    }
                }
                // nome...
                else if (state == 5)
                {
                    if (Char.IsLetterOrDigit(ch) || ch == '_' || ch == '@')
                    {
                        name += ch;
                    }
                    else if (Char.IsWhiteSpace(ch))
                    {
                        state = 6;
                    }
                    else if (ch == ',')
                    {
                        state = 7;
                    }
                    else
                    {
                        state = -1; // NOT_ACCEPTED
                        break; // esce dal ciclo
                    }
                }
                // {,} {spazi *}...
                else if (state == 6)
                {
                    if (!Char.IsWhiteSpace(ch))
                    {
                        if (ch == ',')
                        {
                            state = 7;
                        }
                        else
                        {
                            state = -1; // NOT_ACCEPTED
                            break; // esce dal ciclo
                        }
                    }
                }
                // {,} {spazi *} "valore..."
                else if (state == 7)
                {
                    if (!Char.IsWhiteSpace(ch))
                    {
                        if (ch == '"')
                        {
                            // A quoted value keeps the declared type; only unquoted values get
                            // their type from their shape in state 82.
                            state = 81;
                        }
                        else if (Char.IsDigit(ch))
                        {
                            value += ch;
                            state = 82;
                        }
                        else
                        {
                            // An unquoted value must start with a digit, so -5, .5 or a bare word
                            // is rejected unless quoted.
                            state = -1; // NOT_ACCEPTED
                            break; // esce dal ciclo
                        }
                    }
                }
                // "...
                else if (state == 81)
                {
                    // Inside quotes every character but '"' and '\' is kept, including commas,
                    // spaces and ')'.
                    if (ch == '"')
                    {
                        // The closing quote does not add the tuple yet; state 9 waits for ')'
                        // after optional whitespace, so a comma straight after the quote is
                        // rejected.
                        state = 9;
                    }
                    else if (ch == '\\')
                    {
                        state = 810;
                    }
                    else
                    {
                        value += ch;
                    }
                }
                // ...\...
                else if (state == 810)
                {
                    // A quoted a\"b yields a"b and c:\\x yields c:\x; any other escaped character,
                    // such as \n, rejects the input.
                    if (ch == '"')
                    {
                        value += ch;
                        state = 81;
                    }
                    else if (ch == '\\')
                    {
                        value += ch;
                        state = 81;
                    }
                    else
                    {
                        state = -1; // NOT_ACCEPTED
                        break; // esce dal ciclo
                    }
                }
                // {i numeri } ... int, decimal, datetime dopo aver letto una cifra
                else if (state == 82)
                {
                    // An unquoted value overrides the declared type by its shape: a '.' makes it
                    // decimal, as in 12.50, and '-' or '/' makes it DateTime, as in 2007-09-04.
                    // Whitespace or ')' after plain digits makes it int.
                    if (Char.IsDigit(ch))
                    {
                        value += ch;
                    }
                    else if (Char.IsWhiteSpace(ch))
                    {
                        // int
                        type = "int";
                        state = 9;
                    }
                    else if (ch == '.')
                    {
                        // decimal
                        type = "decimal";
                        state = 821;
                        value += ch;
                    }
                    else if (ch == '-' || ch == '/')
                    {
                        value += ch;
                        state = 822;
                        type = "DateTime";
                    }
                    else if (ch == ')')
                    {
                        // int
                        type = "int";
                        reportArgs.Add(new ReportArg(type, name, value));
                        state = 10;
                    }
                    else
                    {
                        state = -1; // NOT_ACCEPTED
                        break; // esce dal ciclo
                    }
                }
                // {i numeri }.
                else if (state == 821)
                {
                    // A second '.' or a '-' is rejected here, so 1.2.3 fails instead of turning
                    // into a date.
                    if (Char.IsDigit(ch))
                    {
                        value += ch;
                    }
                    else if (Char.IsWhiteSpace(ch))
                    {
                        state = 9;
                    }
                    else if (ch == ')')
                    {
                        reportArgs.Add(new ReportArg(type, name, value));
                        state = 10;
                    }
                    else
                    {
                        state = -1; // NOT_ACCEPTED
                        break; // esce dal ciclo
                    }
                }
                // {-, / e i numeri }... DateTime
                else if (state == 822)
                {
                    // Digits, '-' and '/' mix freely here, so 04/09/2007 and 2007-09-04 both reach
                    // ReportViewerForm, where DateTime.TryParse decides whether the value is used.
                    if (Char.IsDigit(ch))
                    {
                        value += ch;
                    }
                    else if (ch == '-' || ch == '/')
                    {
                        value += ch;
                    }
                    else if (Char.IsWhiteSpace(ch))
                    {
                        state = 9;
                    }
                    else if (ch == ')')
                    {
                        reportArgs.Add(new ReportArg(type, name, value));
                        state = 10;
                    }
                    else
                    {
                        state = -1; // NOT_ACCEPTED
                        break; // esce dal ciclo
                    }
                }
                // {,} tipo, nome, "valore" ...
                else if (state == 9)
                {
                    if (!Char.IsWhiteSpace(ch))
                    {
                        if (ch == ')')
                        {
                            reportArgs.Add(new ReportArg(type, name, value));
                            state = 10;
                        }
                        else
                        {
                            state = -1; // NOT_ACCEPTED
                            break; // esce dal ciclo
                        }
                    }
                }
                // } ...
                else if (state == 10)
                {
                    // After ')' any character other than whitespace or ',' is skipped without
                    // error, so (int,a,1)x,(int,b,2) still yields both tuples; only a comma
                    // returns to state 0 for the next tuple.
                    if (!Char.IsWhiteSpace(ch))
                    {
                        if (ch == ',')
                        {
                            // accetta tutto
                            state = 0;
                        }
                    }
                }

                // Each pass consumes exactly one character; no state looks ahead or re-reads a
                // character.
                idxChar += 1;
            }

        }
    }
}
