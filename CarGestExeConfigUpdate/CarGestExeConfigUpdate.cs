/*
 * Brings an executable's .config file up to date in numbered steps. The step count stored under
 * the ConfigVersion key in appSettings is read through ConfigurationManager, and each step from
 * that value up to CurrentVersion runs in turn. Step 0 sets useDefaultCredentials on defaultProxy
 * when it is absent and then ensures one WCF binding and client endpoint; step 1 ensures a second
 * pair. Each ensure step loads the file with LINQ to XML, finds or creates each element and
 * attribute along the path, overwrites differing attribute values and saves. Only then is the
 * stored version raised, so a later run skips finished steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Configuration;
using System.Net.Configuration;
using System.Xml.Linq;

namespace CarGestExeConfigUpdate
{
    /// <summary>
    /// Holds only the executable path; every method reopens the .config from disk, so each step
    /// sees what the previous one saved.
    /// </summary>
    class CarGestExeConfigUpdate
    {
        /// <summary>
        /// Path of the executable without the .config suffix: the XML methods append the suffix,
        /// while OpenExeConfiguration is given this path as is.
        /// </summary>
        private string exeFilename;
        /// <summary>
        /// Number of update steps: the loop in UpdateConfig stops here, and step 1 writes this
        /// value as the final version.
        /// </summary>
        private const int CurrentVersion = 2;
        public CarGestExeConfigUpdate(string Filename)
        {
            exeFilename = Filename;
        }
        public void UpdateConfig()
        {

            // Starts from the stored version, so a file at version 1 runs only case 1 and one at 2
            // or higher runs nothing. A missing or non-numeric ConfigVersion yields 0, so every
            // step runs. Each step writes its own new version, so if a step throws, the file stays
            // at the last completed step and the next run resumes there.
            for (int v = GetVersionByConfigManager(); v < CurrentVersion; v++)
            {
                switch (v)
                {
                    case 0:
                        UpdateVersion0();
                        break;
                    case 1:
                        UpdateVersion1();
                        break;
                }
            }
        }
        private void UpdateVersion0()
        {
            // Adds the flag only when the defaultProxy element lacks the attribute, so an existing
            // value of false is kept.
            if (!ExistDefaultProxyCredentials())
                AddDefaultProxyCredentials();
            
            // checkVersion0 saves the file before returning, so the version is raised only after
            // the binding and endpoint are written; if it throws, the version stays at 0.
            if (checkVersion0())
                SetVersionByConfigManager(1);
        }
        private void UpdateVersion1()
        {
            // Writes CurrentVersion, which with its value 2 is the version that follows this step.
            if (checkVersion1())
                SetVersionByConfigManager(CurrentVersion);
        }
        private bool checkVersion0()
        {
            // Ensures the IUsSentinelService binding and endpoint exist under system.serviceModel,
            // matched by their name attribute, and forces their attribute values.
            string fileName = exeFilename + ".config";

            // apre il file .config
            XDocument doc = XDocument.Load(fileName);

            // seleziono system.servicemodel.bindings.basichttpbinding
            XElement bindingsElement = getSystemServiceModelBindingsBasicHttpBindingElement(doc);
            // Matches any binding element below basicHttpBinding with this name; if none exists, a
            // new one carrying only the name is appended and the next call fills in its
            // attributes.
            XElement bindingElement = checkElement(bindingsElement, "binding", "name", "BasicHttpBinding_IUsSentinelService");
            checkSentinelServiceBindingElement(bindingElement);

            XElement endPointsCollectionElement = getSystemServiceModelClientElement(doc);
            XElement endPointElement = checkElement(endPointsCollectionElement, "endpoint", "name", "BasicHttpBinding_IUsSentinelService");
            checkSentinelServiceEndpointElement(endPointElement);

            // Saving rewrites the whole file from the loaded tree, including any elements created
            // above.
            doc.Save(fileName);
            return true;
        }
        private bool checkVersion1()
        {
            // Same sequence as checkVersion0, applied to the IUsSSLicenseService binding and
            // endpoint.
            string fileName = exeFilename + ".config";

            // apre il file .config
            XDocument doc = XDocument.Load(fileName);

            // seleziono system.servicemodel.bindings.basichttpbinding
            XElement bindingsElement = getSystemServiceModelBindingsBasicHttpBindingElement(doc);
            XElement bindingElement = checkElement(bindingsElement, "binding", "name", "BasicHttpBinding_IUsSSLicenseService");
            checkLicenseServiceBindingElement(bindingElement);

            XElement endPointsCollectionElement = getSystemServiceModelClientElement(doc);
            XElement endPointElement = checkElement(endPointsCollectionElement, "endpoint", "name", "BasicHttpBinding_IUsSSLicenseService");
            checkLicenseServiceEndpointElement(endPointElement);

            doc.Save(fileName);
            return true;
        }

        private void checkSentinelServiceBindingElement(XElement SentinelServiceBindingElement)
        {
            // Sets the send timeout to five minutes, replacing any other value.
            checkAttribute(SentinelServiceBindingElement, "sendTimeout", "00:05:00");
        }
        /// <summary>
        /// Leaves the binding as found or, if it was just created, with only its name attribute.
        /// </summary>
        private void checkLicenseServiceBindingElement(XElement LicenseServiceBindingElement)
        {
        }
        private void checkSentinelServiceEndpointElement(XElement SentinelServiceEndpointElement)
        {
            // Each call overwrites a differing value, so edits to these four attributes are
            // replaced whenever step 0 runs.
            checkAttribute(SentinelServiceEndpointElement, "address", "http://localhost:8000/usss");
            checkAttribute(SentinelServiceEndpointElement, "binding", "basicHttpBinding");
            checkAttribute(SentinelServiceEndpointElement, "bindingConfiguration", "BasicHttpBinding_IUsSentinelService");
            checkAttribute(SentinelServiceEndpointElement, "contract", "IUsSentinelService");
        }
        private void checkLicenseServiceEndpointElement(XElement LicenseServiceEndpointElement)
        {
            checkAttribute(LicenseServiceEndpointElement, "address", "http://licenses.example:8000/usssls");
            checkAttribute(LicenseServiceEndpointElement, "binding", "basicHttpBinding");
            checkAttribute(LicenseServiceEndpointElement, "bindingConfiguration", "BasicHttpBinding_IUsSSLicenseService");
            checkAttribute(LicenseServiceEndpointElement, "contract", "IUsSSLicenseService");
        }

        private XElement checkElement(XElement parent, string elementName)
        {
            // Descendants searches at any depth, so the first match may be nested; a missing
            // element is appended as a direct child of parent.
            IEnumerable<XElement> result = parent.Descendants().Where(x => x.Name == elementName);

            XElement element;
            if (result.Count() == 0)
            {
                element = new XElement(elementName);
                parent.Add(element);
            }
            else
                element = result.First();

            return element;
        }
        private XElement checkElement(XElement parent, string elementName, string attributeName, string attributeValue)
        {
            // The null test runs before Value is read, so elements lacking the attribute are
            // skipped instead of throwing. A created element carries only the matching attribute.
            IEnumerable<XElement> result = parent.Descendants().Where(x => x.Name == elementName && x.Attribute(attributeName) != null && x.Attribute(attributeName).Value == attributeValue);

            XElement element;
            if (result.Count() == 0)
            {
                element = new XElement(elementName);
                element.Add(new XAttribute(attributeName, attributeValue));
                parent.Add(element);
            }
            else
                element = result.First();

            return element;
        }
        private XAttribute checkAttribute(XElement element, string attributeName, string attributeValue)
        {
            // Attribute names are unique per element, so at most one match is found. Afterwards
            // the attribute always holds attributeValue: it is added when absent and changed only
            // when the value differs.
            IEnumerable<XAttribute> result = element.Attributes().Where(x => x.Name == attributeName);

            XAttribute attribute;
            if (result.Count() == 0)
            {
                attribute = new XAttribute(attributeName, attributeValue);
                element.Add(attribute);
            }
            else
            {
                attribute = result.First();
                if (attribute.Value != attributeValue)
                    attribute.Value = attributeValue;
            }

            return attribute;
        }
        private XElement findElement(XElement parent, string elementName, string attributeName, string attributeValue)
        {
            // Same query as the four-argument checkElement, but it returns null instead of
            // creating the element.
            IEnumerable<XElement> result = parent.Descendants().Where(x => x.Name == elementName && x.Attribute(attributeName) != null && x.Attribute(attributeName).Value == attributeValue);

            if (result.Count() == 0)
                return null;

            return result.First();
        }
        
        private void AddDefaultProxyCredentials()
        {
            // apre il file .config
            var config = ConfigurationManager.OpenExeConfiguration(exeFilename);
            // Changes are written only when both the configuration and the defaultProxy section
            // are obtained.
            if (config != null)
            {
                DefaultProxySection section = (DefaultProxySection)config.GetSection("system.net/defaultProxy");
                if (section != null)
                {
                    section.UseDefaultCredentials = true;
                    config.Save();
                }
            }
        }
        private bool ExistDefaultProxyCredentials()
        {
            // apre il file .config
            IEnumerable<XElement> defaultProxyElements = XDocument.Load(exeFilename + ".config").Root.Descendants("defaultProxy");
            if (defaultProxyElements.Count() > 0)
            {
                XElement e = defaultProxyElements.First();
                if (e != null && e.Attribute("useDefaultCredentials") != null)
                    return true;
            }
            return false;
        }
        private int GetVersionByConfigManager()
        {
            System.Configuration.Configuration config;
            string versionS = null;
            int version = 0;
            // Only ConfigurationErrorsException is wrapped with the file name; other exceptions
            // pass through unchanged.
            try
            {
                config = ConfigurationManager.OpenExeConfiguration(exeFilename);
            }
            catch (ConfigurationErrorsException e)
            {
                throw new Exception($"GetVersion: impossibile aprire il file di configurazione {exeFilename}.config. Motivo:\n{e.BareMessage}", e);
            }
            foreach (KeyValueConfigurationElement item in config.AppSettings.Settings)
            {
                if (item.Key == "ConfigVersion")
                {
                    versionS = item.Value;
                    break;
                }
            }
            // A missing key leaves versionS null and TryParse fails, giving 0; "abc" also gives 0,
            // while "1" gives 1.
            int.TryParse(versionS, out version);
            return version;
        }
        private int GetVersionByXmlDocument()
        {
            int version = 0;
            XDocument doc;
            string fileName = exeFilename + ".config";

            // apre il file .config
            doc = XDocument.Load(fileName);
            // Reads the same key straight from the XML but, unlike GetVersionByConfigManager,
            // throws when the add element is missing instead of returning 0.
            XElement versionElement = findElement(doc.Root, "add", "key", "ConfigVersion");
            if (versionElement == null)
                throw new Exception($"Impossibile determinare la versione del file {fileName}.\nImpossibile aggiornarlo.");

            int.TryParse(versionElement.Attribute("value").Value, out version);
            return version;
        }
        private void SetVersionByConfigManager(int version)
        {
            System.Configuration.Configuration config;
            KeyValueConfigurationElement versionSetting = null;
            try
            {
                config = ConfigurationManager.OpenExeConfiguration(exeFilename);
                foreach (KeyValueConfigurationElement item in config.AppSettings.Settings)
                {
                    if (item.Key == "ConfigVersion")
                    {
                        versionSetting = item;
                        break;
                    }
                }
                // Creates the ConfigVersion entry when absent, so a file with no version gets one
                // on the first completed step.
                if (versionSetting == null)
                {
                    versionSetting = new KeyValueConfigurationElement("ConfigVersion", "");
                    config.AppSettings.Settings.Add(versionSetting);
                }
                versionSetting.Value = version.ToString();
                // Minimal mode writes only the changed settings back to the file.
                config.Save(ConfigurationSaveMode.Minimal);
            }
            catch (Exception e)
            {
                // Any failure, including failing to open the file, is rethrown with the file name
                // and the original as inner exception.
                throw new Exception($"SetVersion: impossibile impostare la versione nel file di configurazione {exeFilename}.config. Motivo:\n{e.Message}", e);
            }
        }
        private void SetVersionByXmlDoc(int version)
        {
            XDocument doc;
            string fileName = exeFilename + ".config";

            // apre il file .config
            doc = XDocument.Load(fileName);
            // Requires the add element to exist already; the version is never created here.
            XElement versionElement = findElement(doc.Root, "add", "key", "ConfigVersion");
            if (versionElement == null)
                throw new Exception($"Impossibile determinare la versione del file {fileName}.\nImpossibile aggiornarlo.");

            versionElement.Attribute("value").Value = version.ToString();
            doc.Save(fileName);
        }

        /// <summary>
        /// Cerca le sezioni system.serviceModel/bindings/basicHttpBinding nel documento .config.
        /// Nel caso non esistano le crea.
        /// </summary>
        /// <param name="document">Documento .config.</param>
        /// <returns>Nodo basicHttpBinding</returns>
        private XElement getSystemServiceModelBindingsBasicHttpBindingElement(XDocument document)
        {
            XElement systemServiceModelElement;
            // Each level is found at any depth or appended as a direct child of the level above,
            // so an empty file root ends with system.serviceModel, bindings and basicHttpBinding
            // nested in that order.
            var elements = document.Root.Descendants("system.serviceModel");
            if (elements.Count() == 0)
            {
                systemServiceModelElement = new XElement("system.serviceModel");
                document.Root.Add(systemServiceModelElement);
            }
            else
                systemServiceModelElement = elements.First();

            XElement bindingsElement;
            elements = systemServiceModelElement.Descendants("bindings");
            if (elements.Count() == 0)
            {
                bindingsElement = new XElement("bindings");
                systemServiceModelElement.Add(bindingsElement);
            }
            else
                bindingsElement = elements.First();

            XElement basicHttpBindingElement;
            elements = bindingsElement.Descendants("basicHttpBinding");
            if (elements.Count() == 0)
            {
                basicHttpBindingElement = new XElement("basicHttpBinding");
                bindingsElement.Add(basicHttpBindingElement);
            }
            else
                basicHttpBindingElement = elements.First();

            return basicHttpBindingElement;
        }

        private XElement getSystemServiceModelClientElement(XDocument document)
        {
            XElement systemServiceModelElement;
            // Same find-or-create walk as for the bindings, ending at client, which holds the
            // endpoint elements matched by name.
            var elements = document.Root.Descendants("system.serviceModel");
            if (elements.Count() == 0)
            {
                systemServiceModelElement = new XElement("system.serviceModel");
                document.Root.Add(systemServiceModelElement);
            }
            else
                systemServiceModelElement = elements.First();

            XElement clientElement;
            elements = systemServiceModelElement.Descendants("client");
            if (elements.Count() == 0)
            {
                clientElement = new XElement("client");
                systemServiceModelElement.Add(clientElement);
            }
            else
                clientElement = elements.First();

            return clientElement;
        }

        private XElement getAppSettingsElement(XDocument document) 
        {
            // Returns null rather than creating appSettings when it is absent.
            var elements = document.Root.Descendants("appSettings");
            if (elements.Count() == 0)
            {
                return null;
            }
            return elements.First();
        }
    }
}
