using System;
using System.Linq;

namespace OltreExeConfigUpdate
{
    /// <summary>
    /// Holds only the executable path; every method reopens the configuration file from disk, so no
    /// document or Configuration object outlives a single call and the steps can run one after
    /// another without stale state.
    /// </summary>
    class OltreExeConfigUpdate
    {
        /// <summary>
        /// Path of the executable whose configuration is upgraded; the XML steps append ".config"
        /// to it, and the System.Configuration calls pass it unchanged to OpenExeConfiguration.
        /// </summary>
        string exeFilename;
        /// <summary>
        /// Revision written by the last step. UpdateConfig runs steps for i below this value, so
        /// with 12 the last one run is UpdateVersion11, which stores 12; a stored value of 12 or
        /// more makes UpdateConfig run no step at all.
        /// </summary>
        const int CurrentVersion = 12;

        /// <summary>
        /// Only stores the path; no file is read until UpdateConfig or another method runs.
        /// </summary>
        public OltreExeConfigUpdate(string Filename)
        {
            exeFilename = Filename;
        }

        /// <summary>
        /// Returns the first element named elementName anywhere below parent, in document order, or
        /// appends a new empty one as a direct child when none exists. The name may carry a
        /// namespace in {uri}local form, as checkVersion9 uses for assemblyBinding. A new element
        /// changes only the in-memory tree; the caller must save the document.
        /// </summary>
        System.Xml.Linq.XElement checkElement(System.Xml.Linq.XElement parent, string elementName)
        {
            // Descendants searches every depth, so a match nested inside another child counts; for
            // a binding this means a security element anywhere inside it is reused.
            var result = from el in parent.Descendants()
                         where el.Name == elementName
                         select el;

            System.Xml.Linq.XElement element;
            if (result.Count() == 0)
            {
                // The created element has no attributes or children; callers such as
                // checkDatAuthenticationPortBindingElement set what they need through
                // checkAttribute afterwards.
                element = new System.Xml.Linq.XElement(elementName);
                parent.Add(element);
            }
            else
                element = result.First();
            return element;
        }

        /// <summary>
        /// Finds the first descendant named elementName whose attributeName equals attributeValue
        /// exactly, with case, or appends a new child carrying just that attribute. Steps 7, 8, 10
        /// and 11 use it with the name attribute to get a binding or endpoint by name; because the
        /// new element already holds the name, the same call finds it on the next run instead of
        /// adding a second one.
        /// </summary>
        System.Xml.Linq.XElement checkElement(System.Xml.Linq.XElement parent, string elementName, string attributeName, string attributeValue)
        {
            // Elements lacking the attribute are skipped by the null test before Value is read, so
            // they neither match nor throw.
            var result = from el in parent.Descendants()
                         where (el.Name == elementName
                            && el.Attribute(attributeName) != null
                            && el.Attribute(attributeName).Value == attributeValue)
                         select el;

            System.Xml.Linq.XElement element;
            if (result.Count() == 0)
            {
                element = new System.Xml.Linq.XElement(elementName);
                // The key attribute goes on at creation, so this same query finds the element on
                // later calls.
                element.Add(new System.Xml.Linq.XAttribute(attributeName, attributeValue));
                parent.Add(element);
            }
            else
                element = result.First();
            return element;
        }

        /// <summary>
        /// Makes attributeName equal attributeValue on element, adding it when absent and
        /// overwriting it when it holds anything else, and returns the attribute. Unlike the
        /// add-only checks in steps 1 to 5, this enforces the value, so a hand-edited address or
        /// contract is reset every time a step using it runs.
        /// </summary>
        System.Xml.Linq.XAttribute checkAttribute(System.Xml.Linq.XElement element, string attributeName, string attributeValue)
        {
            // An element can hold at most one attribute of a given name, so this yields zero or
            // one result.
            var result = from el in element.Attributes()
                         where el.Name == attributeName
                         select el;

            System.Xml.Linq.XAttribute attribute;
            if (result.Count() == 0)
            {
                attribute = new System.Xml.Linq.XAttribute(attributeName, attributeValue);
                element.Add(attribute);
            }
            else
            {
                attribute = result.First();
                // A matching value is left untouched; either way the attribute ends up holding
                // attributeValue.
                if (attribute.Value != attributeValue)
                    attribute.Value = attributeValue;
            }
            return attribute;
        }

        /// <summary>
        /// Read-only counterpart of the attribute overload of checkElement: returns the first
        /// descendant named elementName whose attributeName equals attributeValue, or null, and
        /// never changes the tree. The XML version reader and writer use it to find the add element
        /// whose key is ConfigVersion.
        /// </summary>
        System.Xml.Linq.XElement findElement(System.Xml.Linq.XElement parent, string elementName, string attributeName, string attributeValue)
        {
            var result = from el in parent.Descendants()
                         where (el.Name == elementName
                            && el.Attribute(attributeName) != null
                            && el.Attribute(attributeName).Value == attributeValue)
                         select el;

            // Null signals absence to the caller, which turns it into an exception rather than
            // creating the element.
            if (result.Count() == 0)
                return null;

            return result.First();
        }

        /// <summary>
        /// Sets UseDefaultCredentials on the system.net/defaultProxy section through the
        /// System.Configuration API and saves; nothing is written when the configuration or the
        /// section object is null. UpdateVersion0 calls it only when the raw XML lacks the
        /// attribute.
        /// </summary>
        void AddDefaultProxyCredentials() 
        {
            // OpenExeConfiguration takes the executable path and resolves its .config file itself,
            // so no suffix is appended here.
            System.Configuration.Configuration conf = System.Configuration.ConfigurationManager.OpenExeConfiguration(exeFilename);
            if (conf != null)
            {
                // The section is read through its typed class so the flag can be set as a property
                // and written back by Save.
                System.Net.Configuration.DefaultProxySection proxy = (System.Net.Configuration.DefaultProxySection)conf.GetSection(
                    "system.net/defaultProxy");
                if (proxy != null)
                {
                    // Only this flag is changed; the rest of the section keeps its values.
                    proxy.UseDefaultCredentials = true;
                    conf.Save();
                }
            }
        }


        /// <summary>
        /// Tells whether the first defaultProxy element anywhere in the file already has a
        /// useDefaultCredentials attribute, whatever its value; true makes step 0 leave the proxy
        /// settings as they are. Reads the file directly with LINQ to XML rather than through the
        /// configuration API.
        /// </summary>
        bool ExistDefaultProxyCredentials() 
        {
            // Path.Combine with a single argument returns it as given, so the path is just the
            // executable name plus ".config".
            string fn = System.IO.Path.Combine(exeFilename + ".config");
            System.Xml.Linq.XDocument configXDoc = System.Xml.Linq.XDocument.Load(fn);
            var result = from x in configXDoc.Root.Descendants("defaultProxy")
                         select x;

            if (result.Count() > 0)
            {
                System.Xml.Linq.XElement element = result.First();

                // A useDefaultCredentials value of "false" still counts as present, so an explicit
                // false is kept.
                if (element != null && element.Attribute("useDefaultCredentials") != null)
                    return true;
            }

            return false;
        }


        /// <summary>
        /// Step 0, taken when ConfigVersion is missing, non-numeric or 0. Unlike later steps it
        /// records revision 1 whether or not the proxy attribute was written.
        /// </summary>
        void UpdateVersion0()
        {
            if (!ExistDefaultProxyCredentials())
                AddDefaultProxyCredentials();

            // Runs after AddDefaultProxyCredentials has saved, so SetVersion reopens a file that
            // already holds the proxy change.
            SetVersion(1);
        }

        /// <summary>
        /// Step 1: makes sure system.serviceModel holds a basicHttpBinding binding and a client
        /// endpoint for the IUsSentinelService contract, creating each missing level in turn. It
        /// only adds elements and attributes that are absent and never replaces a value, and it
        /// always returns true, so revision 2 is recorded even when nothing changed.
        /// </summary>
        bool checkVersion1()
        {
            string fn = System.IO.Path.Combine(exeFilename + ".config");
            System.Xml.Linq.XDocument configXDoc;
            bool fileModified = false;

            configXDoc = System.Xml.Linq.XDocument.Load(fn);

            // Each level is searched with Descendants, so the first matching element at any depth
            // is reused; when one is missing a new one is appended to the level above, which keeps
            // the chain system.serviceModel, bindings, basicHttpBinding, binding complete for the
            // next query.
            var result = from x in configXDoc.Root.Descendants("system.serviceModel")
                         select x;

            System.Xml.Linq.XElement systemServiceModelElement;
            if (result.Count() == 0)
            {
                systemServiceModelElement = new System.Xml.Linq.XElement("system.serviceModel");
                configXDoc.Root.Add(systemServiceModelElement);
                fileModified = true;
            }
            else
                systemServiceModelElement = result.First();

            var allBindingsElements = from x in systemServiceModelElement.Descendants("bindings")
                                      select x;

            System.Xml.Linq.XElement allBindingsElement;
            if (allBindingsElements.Count() == 0)
            {
                allBindingsElement = new System.Xml.Linq.XElement("bindings");
                systemServiceModelElement.Add(allBindingsElement);
                fileModified = true;
            }
            else
                allBindingsElement = allBindingsElements.First();

            var basicHttpBindingElements = from x in allBindingsElement.Descendants("basicHttpBinding")
                                           select x;

            System.Xml.Linq.XElement BasicHttpBindingsCollectionElement;
            if (basicHttpBindingElements.Count() == 0)
            {
                BasicHttpBindingsCollectionElement = new System.Xml.Linq.XElement("basicHttpBinding");
                allBindingsElement.Add(BasicHttpBindingsCollectionElement);
                fileModified = true;
            }
            else
                BasicHttpBindingsCollectionElement = basicHttpBindingElements.First();

            // The first binding element is taken whatever its name, so when one already exists
            // under another name it is kept as is and no IUsSentinelService binding is added
            // beside it.
            var bindingElements = from x in BasicHttpBindingsCollectionElement.Descendants("binding")
                                  select x;

            System.Xml.Linq.XElement BasicHttpBindingElement;
            if (bindingElements.Count() == 0)
            {
                BasicHttpBindingElement = new System.Xml.Linq.XElement("binding");
                BasicHttpBindingsCollectionElement.Add(BasicHttpBindingElement);
                fileModified = true;
            }
            else
                BasicHttpBindingElement = bindingElements.First();

            // The name is added only when the chosen binding has none, which is the case for a
            // binding just created above.
            var bindingNameAttributes = from x in BasicHttpBindingElement.Attributes("name")
                                        select x;

            if (bindingNameAttributes.Count() == 0)
            {
                BasicHttpBindingElement.Add(new System.Xml.Linq.XAttribute("name", "BasicHttpBinding_IUsSentinelService"));
                fileModified = true;
            }

            // client is looked up under system.serviceModel, not under bindings, and created there
            // if absent.
            var clientElements = from x in systemServiceModelElement.Descendants("client")
                                 select x;

            System.Xml.Linq.XElement clientEndPointsCollectionElement;
            if (clientElements.Count() == 0)
            {
                clientEndPointsCollectionElement = new System.Xml.Linq.XElement("client");
                systemServiceModelElement.Add(clientEndPointsCollectionElement);
                fileModified = true;
            }
            else
                clientEndPointsCollectionElement = clientElements.First();

            // As with bindings, the first endpoint of any name is used; each of the five
            // attributes below is added only if that endpoint lacks it, so existing values are
            // kept.
            var endpointElements = from x in clientEndPointsCollectionElement.Descendants("endpoint")
                                   select x;

            // BasicHttpBinding_IUsSentinelService
            System.Xml.Linq.XElement BasicHttpBindingClientEndPointElement;
            if (endpointElements.Count() == 0)
            {
                BasicHttpBindingClientEndPointElement = new System.Xml.Linq.XElement("endpoint");
                clientEndPointsCollectionElement.Add(BasicHttpBindingClientEndPointElement);
                fileModified = true;
            }
            else
                BasicHttpBindingClientEndPointElement = endpointElements.First();

            var addressAttributes = from x in BasicHttpBindingClientEndPointElement.Attributes("address")
                                    select x;

            if (addressAttributes.Count() == 0)
            {
                BasicHttpBindingClientEndPointElement.Add(new System.Xml.Linq.XAttribute("address", "http://localhost:8000/usss"));
                fileModified = true;
            }

            var bindingAttributes = from x in BasicHttpBindingClientEndPointElement.Attributes("binding")
                                    select x;

            if (bindingAttributes.Count() == 0)
            {
                BasicHttpBindingClientEndPointElement.Add(new System.Xml.Linq.XAttribute("binding", "basicHttpBinding"));
                fileModified = true;
            }

            var bindingConfigurationAttributes = from x in BasicHttpBindingClientEndPointElement.Attributes("bindingConfiguration")
                                                 select x;

            if (bindingConfigurationAttributes.Count() == 0)
            {
                BasicHttpBindingClientEndPointElement.Add(new System.Xml.Linq.XAttribute("bindingConfiguration", "BasicHttpBinding_IUsSentinelService"));
                fileModified = true;
            }

            var contractAttributes = from x in BasicHttpBindingClientEndPointElement.Attributes("contract")
                                     select x;

            if (contractAttributes.Count() == 0)
            {
                BasicHttpBindingClientEndPointElement.Add(new System.Xml.Linq.XAttribute("contract", "IUsSentinelService"));
                fileModified = true;
            }

            var nameAttributes = from x in BasicHttpBindingClientEndPointElement.Attributes("name")
                                 select x;

            if (nameAttributes.Count() == 0)
            {
                BasicHttpBindingClientEndPointElement.Add(new System.Xml.Linq.XAttribute("name", "BasicHttpBinding_IUsSentinelService"));
                fileModified = true;
            }


            // The file is written only when some element or attribute was added, so running this
            // step on a file that already has everything leaves it untouched on disk.
            if (fileModified)
            {
                configXDoc.Save(fn);
            }

            // Always true: the step has no failure path other than an exception from Load or Save,
            // which propagates out of UpdateConfig.
            return true;
        }

        /// <summary>
        /// Step 2: adds a five-minute sendTimeout ("00:05:00" as hours:minutes:seconds) to the
        /// binding named BasicHttpBinding_IUsSentinelService. Unlike step 1 it creates nothing
        /// structural: it returns false when system.serviceModel, bindings, basicHttpBinding or
        /// that named binding is missing.
        /// </summary>
        bool checkVersion2()
        {
            string fn = System.IO.Path.Combine(exeFilename + ".config");
            bool fileModified = false;
            System.Xml.Linq.XDocument configXDoc = System.Xml.Linq.XDocument.Load(fn);

            var result = from x in configXDoc.Root.Descendants("system.serviceModel")
                         select x;
            // Returning false skips SetVersion(3) in UpdateVersion2, so the step is tried again on
            // the next UpdateConfig run.
            if (result.Count() == 0)
                return false;

            var allBindingsElements = from x in result.First().Descendants("bindings")
                                      select x;

            if (allBindingsElements.Count() == 0)
                return false;

            var basicHttpBindingElements = from x in allBindingsElements.First().Descendants("basicHttpBinding")
                                           select x;

            if (basicHttpBindingElements.Count() == 0)
                return false;

            // find a BasicHttpBinding_IUsSentinelService
            var bindingElements = from x in basicHttpBindingElements.First().Descendants("binding")
                                  where x.Attribute("name") != null && x.Attribute("name").Value == "BasicHttpBinding_IUsSentinelService"
                                  select x;

            if (bindingElements.Count() == 0)
                return false;

            // Only the named binding is touched; a binding step 1 kept under another name does not
            // get the timeout.
            System.Xml.Linq.XElement BasicHttpBindingElement = bindingElements.First();

            var sendTimeoutAttributes = from x in BasicHttpBindingElement.Attributes("sendTimeout")
                                        select x;

            // An existing sendTimeout of any value is kept.
            if (sendTimeoutAttributes.Count() == 0)
            {
                BasicHttpBindingElement.Add(new System.Xml.Linq.XAttribute("sendTimeout", "00:05:00"));
                fileModified = true;
            }

            if (fileModified)
            {
                configXDoc.Save(fn);
            }

            return true;
        }
        /// <summary>
        /// Step 3: ensures a basicHttpBinding binding and a client endpoint both named
        /// BasicHttpBinding_IVehiclesDbUpdateWebService. It returns false without saving when
        /// system.serviceModel, bindings or basicHttpBinding is absent, but creates the client
        /// element, the named binding and the endpoint when they are missing. Attributes are only
        /// added, never overwritten.
        /// </summary>
        bool checkVersion3()
        {
            string fn = System.IO.Path.Combine(exeFilename + ".config");
            bool fileModified = false;
            System.Xml.Linq.XDocument configXDoc = System.Xml.Linq.XDocument.Load(fn);

            var result = from x in configXDoc.Root.Descendants("system.serviceModel")
                         select x;
            if (result.Count() == 0)
                return false;

            System.Xml.Linq.XElement systemServiceModelElement = result.First();

            var allBindingsElements = from x in systemServiceModelElement.Descendants("bindings")
                                      select x;

            if (allBindingsElements.Count() == 0)
                return false;

            var basicHttpBindingElements = from x in allBindingsElements.First().Descendants("basicHttpBinding")
                                           select x;

            if (basicHttpBindingElements.Count() == 0)
                return false;

            // bindingsElement is the basicHttpBinding collection; the named binding is searched
            // and created below it.
            System.Xml.Linq.XElement bindingsElement = basicHttpBindingElements.First();

            // find a BasicHttpBinding_IVehiclesDbUpdateWebService
            var bindingElements = from x in bindingsElement.Descendants("binding")
                                  where x.Attribute("name") != null && x.Attribute("name").Value == "BasicHttpBinding_IVehiclesDbUpdateWebService"
                                  select x;

            if (bindingElements.Count() == 0)
            {
                // The new binding gets only its name; step 4 later adds its sendTimeout.
                System.Xml.Linq.XElement BasicHttpBindingElement = new System.Xml.Linq.XElement("binding");
                bindingsElement.Add(BasicHttpBindingElement);
                BasicHttpBindingElement.Add(new System.Xml.Linq.XAttribute("name", "BasicHttpBinding_IVehiclesDbUpdateWebService"));
                fileModified = true;
            }

            var clientElements = from x in systemServiceModelElement.Descendants("client")
                                 select x;

            System.Xml.Linq.XElement clientPointsCollectionElement;
            if (clientElements.Count() == 0)
            {
                clientPointsCollectionElement = new System.Xml.Linq.XElement("client");
                systemServiceModelElement.Add(clientPointsCollectionElement);
                fileModified = true;
            }
            else
                clientPointsCollectionElement = clientElements.First();

            // An endpoint without a name attribute is skipped, as in checkElement.
            var endpointElements = from x in clientPointsCollectionElement.Descendants("endpoint")
                                   where x.Attribute("name") != null && x.Attribute("name").Value == "BasicHttpBinding_IVehiclesDbUpdateWebService"
                                   select x;

            // BasicHttpBinding_IVehiclesDbUpdateWebService
            System.Xml.Linq.XElement BasicHttpBindingClientEndPointElement;
            // A new endpoint starts without a name, so this query finds it only after the name
            // attribute is added further down; all five attributes are added to it in this same
            // pass.
            if (endpointElements.Count() == 0)
            {
                BasicHttpBindingClientEndPointElement = new System.Xml.Linq.XElement("endpoint");
                clientPointsCollectionElement.Add(BasicHttpBindingClientEndPointElement);
                fileModified = true;
            }
            else
                BasicHttpBindingClientEndPointElement = endpointElements.First();

            var addressAttributes = from x in BasicHttpBindingClientEndPointElement.Attributes("address")
                                    select x;

            if (addressAttributes.Count() == 0)
            {
                BasicHttpBindingClientEndPointElement.Add(new System.Xml.Linq.XAttribute("address", "http://www.vendorsite.example:8000/DRAROTEC.BancaDati.Update.VehiclesDbUpdateWebService"));
                fileModified = true;
            }

            var bindingAttributes = from x in BasicHttpBindingClientEndPointElement.Attributes("binding")
                                    select x;

            if (bindingAttributes.Count() == 0)
            {
                BasicHttpBindingClientEndPointElement.Add(new System.Xml.Linq.XAttribute("binding", "basicHttpBinding"));
                fileModified = true;
            }

            var bindingConfigurationAttributes = from x in BasicHttpBindingClientEndPointElement.Attributes("bindingConfiguration")
                                                 select x;

            if (bindingConfigurationAttributes.Count() == 0)
            {
                BasicHttpBindingClientEndPointElement.Add(new System.Xml.Linq.XAttribute("bindingConfiguration", "BasicHttpBinding_IVehiclesDbUpdateWebService"));
                fileModified = true;
            }

            var contractAttributes = from x in BasicHttpBindingClientEndPointElement.Attributes("contract")
                                     select x;

            if (contractAttributes.Count() == 0)
            {
                BasicHttpBindingClientEndPointElement.Add(new System.Xml.Linq.XAttribute("contract", "IVehiclesDbUpdateWebService"));
                fileModified = true;
            }

            var nameAttributes = from x in BasicHttpBindingClientEndPointElement.Attributes("name")
                                 select x;

            if (nameAttributes.Count() == 0)
            {
                BasicHttpBindingClientEndPointElement.Add(new System.Xml.Linq.XAttribute("name", "BasicHttpBinding_IVehiclesDbUpdateWebService"));
                fileModified = true;
            }

            // Saved only when something was added; once the bindings chain exists, true is
            // returned either way.
            if (fileModified)
            {
                configXDoc.Save(fn);
            }

            return true;
        }

        /// <summary>
        /// Step 4: gives the BasicHttpBinding_IVehiclesDbUpdateWebService binding a one-second
        /// sendTimeout ("00:00:01"), creating the binding by name if step 3 left none. Returns
        /// false without saving when system.serviceModel, bindings or basicHttpBinding is missing.
        /// </summary>
        bool checkVersion4()
        {
            string fn = System.IO.Path.Combine(exeFilename + ".config");
            bool fileModified = false;
            System.Xml.Linq.XDocument configXDoc = System.Xml.Linq.XDocument.Load(fn);

            var result = from x in configXDoc.Root.Descendants("system.serviceModel")
                         select x;
            if (result.Count() == 0)
                return false;

            var allBindingsElements = from x in result.First().Descendants("bindings")
                                      select x;

            if (allBindingsElements.Count() == 0)
                return false;

            var basicHttpBindingElements = from x in allBindingsElements.First().Descendants("basicHttpBinding")
                                           select x;

            if (basicHttpBindingElements.Count() == 0)
                return false;

            // The named binding is looked up and, if needed, created inside this basicHttpBinding
            // collection.
            System.Xml.Linq.XElement bindingsElement = basicHttpBindingElements.First();

            // find a BasicHttpBinding_IVehiclesDbUpdateWebService
            var bindingElements = from x in bindingsElement.Descendants("binding")
                                  where x.Attribute("name") != null && x.Attribute("name").Value == "BasicHttpBinding_IVehiclesDbUpdateWebService"
                                  select x;

            System.Xml.Linq.XElement basicHttpBindingElement;
            if (bindingElements.Count() == 0)
            {
                basicHttpBindingElement = new System.Xml.Linq.XElement("binding");
                bindingsElement.Add(basicHttpBindingElement);
                basicHttpBindingElement.Add(new System.Xml.Linq.XAttribute("name", "BasicHttpBinding_IVehiclesDbUpdateWebService"));
                fileModified = true;
            }
            else
                basicHttpBindingElement = bindingElements.First();

            var sendTimeoutAttributes = from x in basicHttpBindingElement.Attributes("sendTimeout")
                                        select x;

            // A sendTimeout already on the binding, whatever its value, is left as is.
            if (sendTimeoutAttributes.Count() == 0)
            {
                basicHttpBindingElement.Add(new System.Xml.Linq.XAttribute("sendTimeout", "00:00:01"));
                fileModified = true;
            }

            if (fileModified)
            {
                configXDoc.Save(fn);
            }

            return true;
        }

        /// <summary>
        /// Step 5: adds a binding named fatelwV1SoapBinding with allowCookies and Transport
        /// security, and a client endpoint named fatelwV1 that refers to it through
        /// bindingConfiguration. It returns false without saving when system.serviceModel, bindings
        /// or basicHttpBinding is missing, creates the client element if absent, and otherwise only
        /// adds what is missing.
        /// </summary>
        bool checkVersion5()
        {
            string fn = System.IO.Path.Combine(exeFilename + ".config");
            bool fileModified = false;
            System.Xml.Linq.XDocument configXDoc = System.Xml.Linq.XDocument.Load(fn);

            var result = from x in configXDoc.Root.Descendants("system.serviceModel")
                         select x;
            if (result.Count() == 0)
                return false;

            System.Xml.Linq.XElement systemServiceModelElement = result.First();

            var allBindingsElements = from x in systemServiceModelElement.Descendants("bindings")
                                      select x;

            if (allBindingsElements.Count() == 0)
                return false;

            var basicHttpBindingElements = from x in allBindingsElements.First().Descendants("basicHttpBinding")
                                           select x;

            if (basicHttpBindingElements.Count() == 0)
                return false;

            System.Xml.Linq.XElement bindingsElement = basicHttpBindingElements.First();

            // find a fatelwV1SoapBinding
            var bindingElements = from x in bindingsElement.Descendants("binding")
                                  where x.Attribute("name") != null && x.Attribute("name").Value == "fatelwV1SoapBinding"
                                  select x;

            System.Xml.Linq.XElement basicHttpBindingElement;
            if (bindingElements.Count() == 0)
            {
                basicHttpBindingElement = new System.Xml.Linq.XElement("binding");
                bindingsElement.Add(basicHttpBindingElement);
                basicHttpBindingElement.Add(new System.Xml.Linq.XAttribute("name", "fatelwV1SoapBinding"));
                fileModified = true;
            }
            else
                basicHttpBindingElement = bindingElements.First();

            // allowCookies is added as "true" only when the attribute is absent; an existing
            // "false" stays.
            var allowCookiesAttributes = from x in basicHttpBindingElement.Attributes("allowCookies")
                                         select x;

            if (allowCookiesAttributes.Count() == 0)
            {
                basicHttpBindingElement.Add(new System.Xml.Linq.XAttribute("allowCookies", "true"));
                fileModified = true;
            }

            // Only a security descendant whose mode is exactly Transport satisfies this check;
            // when none is found a new security element with that mode is appended to the binding.
            var transportSecurityElements = from x in basicHttpBindingElement.Descendants("security")
                                            where x.Attribute("mode").Value == "Transport"
                                            select x;

            if (transportSecurityElements.Count() == 0)
            {
                System.Xml.Linq.XElement securityElement = new System.Xml.Linq.XElement("security");
                basicHttpBindingElement.Add(securityElement);
                securityElement.Add(new System.Xml.Linq.XAttribute("mode", "Transport"));
                fileModified = true;
            }

            var clientElements = from x in systemServiceModelElement.Descendants("client")
                                 select x;

            System.Xml.Linq.XElement endPointsCollectionElement;
            if (clientElements.Count() == 0)
            {
                endPointsCollectionElement = new System.Xml.Linq.XElement("client");
                systemServiceModelElement.Add(endPointsCollectionElement);
                fileModified = true;
            }
            else
                endPointsCollectionElement = clientElements.First();

            // fatelwV1soap
            var endpointElements = from x in endPointsCollectionElement.Descendants("endpoint")
                                   where x.Attribute("name") != null && x.Attribute("name").Value == "fatelwV1"
                                   select x;

            System.Xml.Linq.XElement fatelwEndPointElement;
            // A new endpoint starts empty; the name fatelwV1 is added last, after which this query
            // finds it on later runs.
            if (endpointElements.Count() == 0)
            {
                fatelwEndPointElement = new System.Xml.Linq.XElement("endpoint");
                endPointsCollectionElement.Add(fatelwEndPointElement);
                fileModified = true;
            }
            else
                fatelwEndPointElement = endpointElements.First();

            var addressAttributes = from x in fatelwEndPointElement.Attributes("address")
                                    select x;

            if (addressAttributes.Count() == 0)
            {
                fatelwEndPointElement.Add(new System.Xml.Linq.XAttribute("address", "https://fatturapa-test.zucchetti.it/test/services/fatelwV1"));
                fileModified = true;
            }

            var bindingAttributes = from x in fatelwEndPointElement.Attributes("binding")
                                    select x;

            if (bindingAttributes.Count() == 0)
            {
                fatelwEndPointElement.Add(new System.Xml.Linq.XAttribute("binding", "basicHttpBinding"));
                fileModified = true;
            }

            var bindingConfigurationAttributes = from x in fatelwEndPointElement.Attributes("bindingConfiguration")
                                                 select x;

            if (bindingConfigurationAttributes.Count() == 0)
            {
                // bindingConfiguration ties the endpoint to the fatelwV1SoapBinding binding found
                // or created above, so both names must stay in step.
                fatelwEndPointElement.Add(new System.Xml.Linq.XAttribute("bindingConfiguration", "fatelwV1SoapBinding"));
                fileModified = true;
            }

            var contractAttributes = from x in fatelwEndPointElement.Attributes("contract")
                                     select x;

            if (contractAttributes.Count() == 0)
            {
                fatelwEndPointElement.Add(new System.Xml.Linq.XAttribute("contract", "fatelwV1"));
                fileModified = true;
            }

            var nameAttributes = from x in fatelwEndPointElement.Attributes("name")
                                 select x;

            if (nameAttributes.Count() == 0)
            {
                fatelwEndPointElement.Add(new System.Xml.Linq.XAttribute("name", "fatelwV1"));
                fileModified = true;
            }

            if (fileModified)
            {
                configXDoc.Save(fn);
            }

            return true;
        }

        /// <summary>
        /// Step 6: replaces the address of the endpoint named
        /// BasicHttpBinding_IVehiclesDbUpdateWebService, whatever it held, and saves. Returns false
        /// without saving when system.serviceModel, client, that endpoint or its address attribute
        /// is missing, so it never creates anything; step 3 is where that endpoint and its address
        /// are added.
        /// </summary>
        bool checkVersion6()
        {
            string fn = System.IO.Path.Combine(exeFilename + ".config");
            System.Xml.Linq.XDocument configXDoc = System.Xml.Linq.XDocument.Load(fn);

            var result = from x in configXDoc.Root.Descendants("system.serviceModel")
                         select x;
            if (result.Count() == 0)
                return false;

            var clientElements = from x in result.First().Descendants("client")
                                 select x;

            if (clientElements.Count() == 0)
                return false;

            var endpointElements = from x in clientElements.First().Descendants("endpoint")
                                   where x.Attribute("name") != null && x.Attribute("name").Value == "BasicHttpBinding_IVehiclesDbUpdateWebService"
                                   select x;

            if (endpointElements.Count() == 0)
                return false;

            var addressAttributes = from x in endpointElements.First().Attributes("address")
                                    select x;

            if (addressAttributes.Count() == 0)
                return false;

            // The one place in steps 1 to 6 where an existing value is overwritten rather than
            // kept.
            addressAttributes.First().Value = "http://updateb.vendorsite.example:8000/DRAROTEC.BancaDati.Update.VehiclesDbUpdateWebService";

            // Saved unconditionally, even when the address already had this value.
            configXDoc.Save(fn);

            return true;
        }

        /// <summary>
        /// Step 7: finds or creates the VehicleRepairServicePortBinding and
        /// AuthenticationPortBinding bindings and the VehicleRepairServicePort and
        /// AuthenticationPort endpoints by name, then enforces their attributes through the
        /// checkDat helpers, overwriting values that differ. It relies on system.serviceModel with
        /// bindings, basicHttpBinding and client being present, since the lookup helpers return
        /// null rather than creating those levels. Always saves and returns true.
        /// </summary>
        bool checkVersion7()
        {
            string fn = System.IO.Path.Combine(exeFilename + ".config");
            System.Xml.Linq.XDocument configXDoc = System.Xml.Linq.XDocument.Load(fn);

            System.Xml.Linq.XElement bindingsElement = getSystemServiceModelBindingsBasicHttpBindingElement(configXDoc);

            // VehicleRepairServicePortBinding
            System.Xml.Linq.XElement bindingElement;
            // checkElement with the name attribute returns the existing binding or a new one
            // already carrying its name, so the helper only has to set the remaining attributes.
            bindingElement = checkElement(bindingsElement, "binding", "name", "VehicleRepairServicePortBinding");
            // Overwrites maxReceivedMessageSize and the security mode if they differ, so values
            // edited by hand are reset by this step.
            checkDatVehicleRepairServicePortBindingElement(bindingElement);

            // AuthenticationPortBinding
            bindingElement = checkElement(bindingsElement, "binding", "name", "AuthenticationPortBinding");
            checkDatAuthenticationPortBindingElement(bindingElement);

            System.Xml.Linq.XElement endPointsCollectionElement;
            endPointsCollectionElement = getSystemServiceModelClientElement(configXDoc);

            // VehicleRepairServicePort
            System.Xml.Linq.XElement endPointElement;
            // Endpoints are matched by name too; the name is set at creation, which is why the
            // checkDat endpoint helpers do not set it.
            endPointElement= checkElement(endPointsCollectionElement, "endpoint", "name", "VehicleRepairServicePort");
            checkDatVehicleRepairServicePortElement(endPointElement);

            // The AuthenticationPort endpoint is found or created the same way and pointed at
            // AuthenticationPortBinding.
            endPointElement = checkElement(endPointsCollectionElement, "endpoint", "name", "AuthenticationPort");
            checkDatAuthenticationPortElement(endPointElement);

            // Saved unconditionally, since checkElement and checkAttribute do not report whether
            // they changed anything.
            configXDoc.Save(fn);

            return true;
        }

        /// <summary>
        /// Step 8: the same find-or-create-by-name pattern as step 7, for the fatelwV2Binding
        /// binding and the fatelwV2 endpoint. Existing attribute values are overwritten where they
        /// differ, while the fatelwV1 entries from step 5 stay in place. Always saves and returns
        /// true.
        /// </summary>
        bool checkVersion8()
        {
            string fn = System.IO.Path.Combine(exeFilename + ".config");
            System.Xml.Linq.XDocument configXDoc = System.Xml.Linq.XDocument.Load(fn);

            // Null when the bindings chain is missing; this step, like 7, 10 and 11, expects that
            // chain to be present.
            System.Xml.Linq.XElement bindingsElement = getSystemServiceModelBindingsBasicHttpBindingElement(configXDoc);

            // fatelwV2soap
            System.Xml.Linq.XElement fatelwV2BindingElement = checkElement(bindingsElement, "binding", "name", "fatelwV2Binding"); 
            checkFatelwV2BindingBindingElement(fatelwV2BindingElement);

            System.Xml.Linq.XElement endPointsCollectionElement;
            endPointsCollectionElement = getSystemServiceModelClientElement(configXDoc);

            System.Xml.Linq.XElement fatelwV2EndPointElement = checkElement(endPointsCollectionElement, "endpoint", "name", "fatelwV2");
            checkFatelwV2EndPointElement(fatelwV2EndPointElement);


            configXDoc.Save(fn);

            return true;
        }

        /// <summary>
        /// Appends the runtime block when the file has none. An existing first runtime element that
        /// differs even slightly gets this step's redirects merged into it instead.
        /// </summary>
        bool checkVersion9()
        {
            string runtimeText = @"
<runtime>
  <assemblyBinding xmlns=""urn:schemas-microsoft-com:asm.v1"">
    <dependentAssembly>
      <assemblyIdentity name=""System.Runtime.CompilerServices.Unsafe"" publicKeyToken=""b03f5f7f11d50a3a"" culture=""neutral"" />
      <bindingRedirect oldVersion=""0.0.0.0-6.0.0.0"" newVersion=""6.0.0.0"" />
    </dependentAssembly>
    <dependentAssembly>
      <assemblyIdentity name=""System.Buffers"" publicKeyToken=""cc7b13ffcd2ddd51"" culture=""neutral"" />
      <bindingRedirect oldVersion=""0.0.0.0-4.0.3.0"" newVersion=""4.0.3.0"" />
    </dependentAssembly>
    <dependentAssembly>
      <assemblyIdentity name=""System.Threading.Tasks.Extensions"" publicKeyToken=""cc7b13ffcd2ddd51"" culture=""neutral"" />
      <bindingRedirect oldVersion=""0.0.0.0-4.2.0.1"" newVersion=""4.2.0.1"" />
    </dependentAssembly>
    <dependentAssembly>
      <assemblyIdentity name=""System.Numerics.Vectors"" publicKeyToken=""b03f5f7f11d50a3a"" culture=""neutral"" />
      <bindingRedirect oldVersion=""0.0.0.0-4.1.4.0"" newVersion=""4.1.4.0"" />
    </dependentAssembly>
  </assemblyBinding>
</runtime>
";
            // The parsed template is what gets compared with the file's runtime section, appended
            // when there is none, or split into entries for the merge below.
            System.Xml.Linq.XElement runtimeElement = new System.Xml.Linq.XElement(System.Xml.Linq.XElement.Parse(runtimeText));

            string fn = System.IO.Path.Combine(exeFilename + ".config");
            System.Xml.Linq.XDocument configXDoc = System.Xml.Linq.XDocument.Load(fn);

            // Descendants finds a runtime element at any depth, and only the first one is compared
            // and updated.
            var result = from x in configXDoc.Root.Descendants("runtime")
                         select x;
            if (result.Count()>0)
            {
                var ruleElement = result.First();
                // Only an exact structural match skips the save. Any difference in whitespace,
                // attribute order or version numbers counts as different.
                if (System.Xml.Linq.XNode.DeepEquals(ruleElement, runtimeElement))
                    return true;

                // Otherwise each redirect of this step replaces the one for the same assembly, or
                // joins the section's assemblyBinding, so the file keeps a single runtime section.
                string asm = "{urn:schemas-microsoft-com:asm.v1}";
                // The asm prefix in {uri}local form makes these names match the namespaced
                // elements; a plain "assemblyBinding" would not match. If the existing runtime has
                // no assemblyBinding, checkElement appends an empty one in that namespace.
                System.Xml.Linq.XElement assemblyBindingElement = checkElement(ruleElement, asm + "assemblyBinding");
                foreach (var dependentAssemblyElement in runtimeElement.Descendants(asm + "dependentAssembly"))
                {
                    // Each template dependentAssembly holds one assemblyIdentity with a name
                    // attribute, so this reads the four names in turn.
                    string assemblyName = dependentAssemblyElement.Element(asm + "assemblyIdentity").Attribute("name").Value;
                    // The cast to string yields null for an identity without a name attribute, so
                    // such entries do not match. The search covers every assemblyIdentity under
                    // runtime, not just those in the chosen assemblyBinding.
                    var identityElement = ruleElement.Descendants(asm + "assemblyIdentity").FirstOrDefault(x => (string)x.Attribute("name") == assemblyName);
                    if (identityElement == null)
                        assemblyBindingElement.Add(dependentAssemblyElement);
                    else
                        identityElement.Parent.ReplaceWith(dependentAssemblyElement);
                }
            }
            else
                configXDoc.Root.Add(runtimeElement);

            // Reached after either the merge or the append; the DeepEquals match is the only path
            // that returns without saving.
            configXDoc.Save(fn);

            return true;
        }


        /// <summary>
        /// Step 10: finds or creates the BasicHttpBinding_IUsSSLicenseService binding and endpoint
        /// by name and enforces the endpoint's address, binding, bindingConfiguration and contract.
        /// It also adds an appSettings entry ForceProtectionType with value "0" unless some element
        /// under appSettings already carries that key. It needs system.serviceModel with bindings,
        /// basicHttpBinding and client, and an appSettings element, to exist. Always saves and
        /// returns true.
        /// </summary>
        bool checkVersion10()
        {
            string fn = System.IO.Path.Combine(exeFilename + ".config");
            System.Xml.Linq.XDocument configXDoc = System.Xml.Linq.XDocument.Load(fn);

            System.Xml.Linq.XElement bindingsElement = getSystemServiceModelBindingsBasicHttpBindingElement(configXDoc);

            // BasicHttpBinding_IUsSSLicenseService
            System.Xml.Linq.XElement bindingElement;
            bindingElement = checkElement(bindingsElement, "binding", "name", "BasicHttpBinding_IUsSSLicenseService");
            // The binding needs only to exist with its name; the helper leaves it as checkElement
            // returned it.
            checkUsSSLicenseServiceBindingElement(bindingElement);


            System.Xml.Linq.XElement endPointsCollectionElement = getSystemServiceModelClientElement(configXDoc);
            // BasicHttpBinding_IUsSSLicenseService
            System.Xml.Linq.XElement endPointElement = checkElement(endPointsCollectionElement, "endpoint", "name", "BasicHttpBinding_IUsSSLicenseService");
            checkUsSSLicenseServiceEndPointElement(endPointElement);


            System.Xml.Linq.XElement appSettingsElement = getAppSettingsElement(configXDoc);
            // Any descendant with key ForceProtectionType counts, so an existing entry keeps its
            // value, and only the first match is considered.
            System.Xml.Linq.XElement keyElement = appSettingsElement.Descendants().Where(x => x.Attribute("key") != null && x.Attribute("key").Value == "ForceProtectionType").FirstOrDefault();

            if (keyElement == null)
            {
                System.Xml.Linq.XElement addElement = new System.Xml.Linq.XElement("add");
                addElement.Add(new System.Xml.Linq.XAttribute("key", "ForceProtectionType"));
                // The default "0" is written only for a new entry.
                addElement.Add(new System.Xml.Linq.XAttribute("value", "0"));

                appSettingsElement.Add(addElement);
            }

            configXDoc.Save(fn);

            return true;
        }

        /// <summary>
        /// Step 11: finds or creates the IRFrameworkSoap binding and endpoint by name, sets the
        /// binding's maxReceivedMessageSize and enforces all five endpoint attributes through
        /// checkEndPointElement. Success lets UpdateVersion11 record CurrentVersion. It has the
        /// same structural preconditions as steps 7, 8 and 10, and always saves and returns true.
        /// </summary>
        bool checkVersion11()
        {
            string fn = System.IO.Path.Combine(exeFilename + ".config");
            System.Xml.Linq.XDocument configXDoc = System.Xml.Linq.XDocument.Load(fn);

            System.Xml.Linq.XElement bindingsElement = getSystemServiceModelBindingsBasicHttpBindingElement(configXDoc);

            // IRFrameworkSoap
            System.Xml.Linq.XElement bindingElement;
            bindingElement = checkElement(bindingsElement, "binding", "name", "IRFrameworkSoap");
            CheckInfocarRepairFrameworkSoapBindingElement(bindingElement);

            System.Xml.Linq.XElement endPointsCollectionElement = getSystemServiceModelClientElement(configXDoc);
            // IRFrameworkSoap
            System.Xml.Linq.XElement endPointElement = checkElement(endPointsCollectionElement, "endpoint", "name", "IRFrameworkSoap");
            // Arguments go in the order address, binding, bindingConfiguration, contract, name;
            // bindingConfiguration and name both equal the binding's name, so the endpoint points
            // at the binding set up above.
            checkEndPointElement(endPointElement, 
                "http://www.infocar-repair.it/IR_Framework/Framework/IRFramework.asmx",
                "basicHttpBinding",
                "IRFrameworkSoap",
                "InfocarRepair.IRFrameworkSoap",
                "IRFrameworkSoap");

            // Saved even when nothing changed, as in steps 7, 8 and 10.
            configXDoc.Save(fn);

            return true;
        }


        /// <summary>
        /// Sets maxReceivedMessageSize to 10000000, which WCF reads as bytes (about 9.5 MiB), and
        /// requires a security child with mode Transport. Existing values that differ are
        /// overwritten.
        /// </summary>
        void checkDatVehicleRepairServicePortBindingElement(System.Xml.Linq.XElement datVehicleRepairServicePortBindingElement)
        {
            checkAttribute(datVehicleRepairServicePortBindingElement, "maxReceivedMessageSize", "10000000");
            // The first security element anywhere inside the binding is reused, or a new empty one
            // is appended before its mode is set.
            System.Xml.Linq.XElement securityElement = checkElement(datVehicleRepairServicePortBindingElement, "security");
            checkAttribute(securityElement, "mode", "Transport");
        }

        /// <summary>
        /// Only requires Transport security on the binding; no size limit is set here.
        /// </summary>
        void checkDatAuthenticationPortBindingElement(System.Xml.Linq.XElement datAuthenticationPortBindingElement)
        {
            System.Xml.Linq.XElement securityElement = checkElement(datAuthenticationPortBindingElement, "security");
            checkAttribute(securityElement, "mode", "Transport");
        }


        /// <summary>
        /// Enforces the four connection attributes of the VehicleRepairServicePort endpoint; the
        /// bindingConfiguration value must match the binding name used in checkVersion7. The name
        /// is not set here because checkElement created the endpoint with it.
        /// </summary>
        void checkDatVehicleRepairServicePortElement(System.Xml.Linq.XElement datVehicleRepairServicePortElement)
        {

            checkAttribute(datVehicleRepairServicePortElement, "address", "https://www.dat.de/CalculateItalia/services/VehicleRepairService");
            checkAttribute(datVehicleRepairServicePortElement, "binding", "basicHttpBinding");
            checkAttribute(datVehicleRepairServicePortElement, "bindingConfiguration", "VehicleRepairServicePortBinding");
            checkAttribute(datVehicleRepairServicePortElement, "contract", "Dat.VehicleRepairService");
        }

        /// <summary>
        /// Same pattern for the AuthenticationPort endpoint, with bindingConfiguration pointing at
        /// AuthenticationPortBinding.
        /// </summary>
        void checkDatAuthenticationPortElement(System.Xml.Linq.XElement datAuthenticationPortElement)
        {

            checkAttribute(datAuthenticationPortElement, "address", "https://www.dat.de/FinanceLine/soap/Authentication");
            checkAttribute(datAuthenticationPortElement, "binding", "basicHttpBinding");
            checkAttribute(datAuthenticationPortElement, "bindingConfiguration", "AuthenticationPortBinding");
            checkAttribute(datAuthenticationPortElement, "contract", "Dat.Authentication");
        }

        /// <summary>
        /// Sets allowCookies to "true" and requires Transport security on the fatelwV2Binding
        /// binding, overwriting values that differ.
        /// </summary>
        void checkFatelwV2BindingBindingElement(System.Xml.Linq.XElement fatelwV2BindingBindingElement)
        {
            checkAttribute(fatelwV2BindingBindingElement, "allowCookies", "true");
            System.Xml.Linq.XElement securityElement = checkElement(fatelwV2BindingBindingElement, "security");
            checkAttribute(securityElement, "mode", "Transport");
        }

        /// <summary>
        /// Enforces the fatelwV2 endpoint's address, binding and contract, and a
        /// bindingConfiguration equal to fatelwV2Binding, the binding name used in checkVersion8.
        /// </summary>
        void checkFatelwV2EndPointElement(System.Xml.Linq.XElement fatelwV2EndPointElement)
        {

            checkAttribute(fatelwV2EndPointElement, "address", "https://digitalhub2.zucchetti.it/fatelw/services/fatelwV2");
            checkAttribute(fatelwV2EndPointElement, "binding", "basicHttpBinding");
            checkAttribute(fatelwV2EndPointElement, "bindingConfiguration", "fatelwV2Binding");
            checkAttribute(fatelwV2EndPointElement, "contract", "fatelwV2");
        }

        /// <summary>
        /// General form of the endpoint helpers above, taking each value as a parameter and also
        /// enforcing name. Setting name to the value checkElement already matched leaves it
        /// unchanged.
        /// </summary>
        void checkEndPointElement(System.Xml.Linq.XElement element, string address, string binding, string bindingConfiguration, string contract, string name)
        {

            checkAttribute(element, "address", address);
            checkAttribute(element, "binding", binding);
            checkAttribute(element, "bindingConfiguration", bindingConfiguration);
            checkAttribute(element, "contract", contract);
            checkAttribute(element, "name", name);
        }

        void checkUsSSLicenseServiceBindingElement(System.Xml.Linq.XElement usSSLicenseServiceBindingElement)
        {
        }

        /// <summary>
        /// Enforces address, binding, bindingConfiguration and contract on the license endpoint;
        /// bindingConfiguration names the binding found or created in checkVersion10.
        /// </summary>
        void checkUsSSLicenseServiceEndPointElement(System.Xml.Linq.XElement usSSLicenseServiceEndPointElement)
        {
            checkAttribute(usSSLicenseServiceEndPointElement, "address", "http://licenses.vendorsite.example:8000/usssls");
            checkAttribute(usSSLicenseServiceEndPointElement, "binding", "basicHttpBinding");
            checkAttribute(usSSLicenseServiceEndPointElement, "bindingConfiguration", "BasicHttpBinding_IUsSSLicenseService");
            checkAttribute(usSSLicenseServiceEndPointElement, "contract", "IUsSSLicenseService");
        }


        /// <summary>
        /// Each UpdateVersionN pairs step N with SetVersion(N + 1) and records nothing when the
        /// step returns false, so the stored revision stays at N and the step is tried again next
        /// run.
        /// </summary>
        void UpdateVersion1()
        {
            if (checkVersion1())
                SetVersion(2);
        }

        void UpdateVersion2()
        {
            if (checkVersion2())
                SetVersion(3);
        }

        void UpdateVersion3()
        {
            if (checkVersion3())
                SetVersion(4);
        }

        void UpdateVersion4()
        {
            if (checkVersion4())
                SetVersion(5);
        }

        void UpdateVersion5()
        {
            if (checkVersion5())
                SetVersion(6);
        }

        void UpdateVersion6()
        {
            if (checkVersion6())
                SetVersion(7);
        }

        void UpdateVersion7()
        {
            if (checkVersion7())
                SetVersion(8);
        }

        void UpdateVersion8()
        {
            if (checkVersion8())
                SetVersion(9);
        }

        void UpdateVersion9()
        {
            if (checkVersion9())
                SetVersion(10);
        }

        void UpdateVersion10()
        {
            if (checkVersion10())
                SetVersion(11);
        }

        void UpdateVersion11()
        {
            // Writes CurrentVersion, 12, the value at which UpdateConfig's loop runs no steps on
            // the next call.
            if (checkVersion11())
                SetVersion(CurrentVersion);
        }

        /// <summary>
        /// Reads ConfigVersion from appSettings through the System.Configuration API. A missing key
        /// or a value that is not an integer gives 0, so such a file starts from step 0; for
        /// example "7" gives 7 and "abc" gives 0.
        /// </summary>
        int GetVersion()
        {
            System.Configuration.Configuration conf;
            string versionS = null;
            int versionN;

            try
            {
                conf = System.Configuration.ConfigurationManager.OpenExeConfiguration(exeFilename);
            }
            catch (System.Configuration.ConfigurationErrorsException cex)
            {
                // Only configuration errors are wrapped; the Italian message names the file and
                // the BareMessage text, and the original exception is kept as inner.
                throw new System.Exception(
                    String.Format("GetVersion: impossibile aprire il file di configurazione {0}.config. Motivo:\n{1}",
                        exeFilename,
                        cex.BareMessage), cex);
            }

            // The first setting whose key is exactly ConfigVersion wins.
            foreach (System.Configuration.KeyValueConfigurationElement KeyValue in conf.AppSettings.Settings)
            {
                if (KeyValue.Key == "ConfigVersion")
                {
                    versionS = KeyValue.Value;
                    break;
                }
            }

            // TryParse failing, including on a null string, sets versionN to 0, which is what is
            // then returned.
            Int32.TryParse(versionS, out versionN);
            return versionN;
        }

        /// <summary>
        /// XML-based reader of ConfigVersion: loads the file directly and parses the value
        /// attribute of the first add element whose key is ConfigVersion, anywhere in the document.
        /// Unlike GetVersion it throws when that element is absent; a non-numeric value still
        /// yields 0.
        /// </summary>
        int GetVersionByXmlDocument()
        {
            int version;
            System.Xml.Linq.XDocument configXDoc;
            string fileName = System.IO.Path.Combine(exeFilename + ".config");
            configXDoc = System.Xml.Linq.XDocument.Load(fileName);

            // find a version element
            System.Xml.Linq.XElement versionElement = findElement(configXDoc.Root, "add", "key", "ConfigVersion");
            if (versionElement == null)
            {
                throw new System.Exception(
                    String.Format("Impossibile determinare la versione del file {0}.\nImpossibile aggiornarlo.", fileName));
            }
            // The value attribute is parsed as an integer; a non-numeric value gives 0.
            Int32.TryParse(versionElement.Attribute("value").Value, out version);

            return version;
        }

        /// <summary>
        /// Creates the ConfigVersion key if it is absent. Minimal save mode writes only the
        /// properties that changed. Any failure is rethrown with the file name and the original
        /// exception as inner. A revision more than one above the stored one is not recorded, so
        /// an earlier step that failed is run again next time.
        /// </summary>
        void SetVersion(int version)
        {
            System.Configuration.Configuration conf;
            System.Configuration.KeyValueConfigurationElement KeyValueToSet = null;

            // GetVersion reopens the file and runs before the try, so its own wrapped exception
            // reaches the caller without being wrapped again. Example: with stored revision 3,
            // version 5 gives 5 > 4 and nothing is written, while version 4 is written.
            if (version > GetVersion() + 1)
                return;

            try
            {
                // Reopened here so the write includes what the preceding step saved.
                conf = System.Configuration.ConfigurationManager.OpenExeConfiguration(exeFilename);

                // cerca se esiste già l'elemento da sovrascrivere
                foreach (System.Configuration.KeyValueConfigurationElement KeyValue in conf.AppSettings.Settings)
                {
                    if (KeyValue.Key == "ConfigVersion")
                    {
                        KeyValueToSet = KeyValue;
                        break;
                    }
                }

                // se non c'è provvedo a crearlo
                if (KeyValueToSet == null)
                {
                    // A new key starts empty and gets its value just below, so creation and update
                    // share one path.
                    KeyValueToSet = new System.Configuration.KeyValueConfigurationElement("ConfigVersion", "");
                    conf.AppSettings.Settings.Add(KeyValueToSet);
                }

                // Stored as the decimal text of version, the form GetVersion parses back.
                KeyValueToSet.Value = version.ToString();
                conf.Save(System.Configuration.ConfigurationSaveMode.Minimal);
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(
                    String.Format("SetVersion: impossibile impostare la versione nel file di configurazione {0}.config. Motivo:\n{1}",
                        exeFilename,
                        ex.Message), ex);
            }
        }

        /// <summary>
        /// XML-based writer paired with GetVersionByXmlDocument: sets the value attribute of the
        /// existing ConfigVersion add element and saves. It never creates the element and throws
        /// when it is missing, and it has none of SetVersion's check against skipping revisions.
        /// </summary>
        void SetVersionByXmlDoc(int version)
        {
            System.Xml.Linq.XDocument configXDoc;
            string fileName = System.IO.Path.Combine(exeFilename + ".config");
            configXDoc = System.Xml.Linq.XDocument.Load(fileName);
            // find a version element
            System.Xml.Linq.XElement versionElement = findElement(configXDoc.Root, "add", "key", "ConfigVersion");
            if (versionElement == null)
            {
                throw new System.Exception(
                    String.Format("Impossibile determinare la versione del file {0}.\nImpossibile aggiornarlo.", fileName));
            }
            versionElement.Attribute("value").Value = version.ToString();
            // The whole document is written back with only the value changed in memory.
            configXDoc.Save(fileName);
        }

        /// <summary>
        /// Makes sure a basicHttpBinding binding and a client endpoint named
        /// BasicHttpBinding_ITargaQueryLog exist, using the typed WCF configuration classes rather
        /// than raw XML. A new endpoint gets its binding, bindingConfiguration and contract set;
        /// existing entries are left as they are. Saves only when something was added, and records
        /// no revision.
        /// </summary>
        void CheckTargaQueryLogConfig()
        {
            System.Configuration.Configuration conf;

            conf = System.Configuration.ConfigurationManager.OpenExeConfiguration(exeFilename);
            // GetSectionGroup returns the typed system.serviceModel group of the opened
            // configuration; bindings and endpoints below are looked up by name in its
            // collections.
            System.ServiceModel.Configuration.ServiceModelSectionGroup serviceModel = System.ServiceModel.Configuration.ServiceModelSectionGroup.GetSectionGroup(conf);

            bool modified = false;

            System.ServiceModel.Configuration.BasicHttpBindingElement bhb = null;
            // Bindings are matched by exact name; the first match ends the search.
            foreach (System.ServiceModel.Configuration.BasicHttpBindingElement bindingElement in serviceModel.Bindings.BasicHttpBinding.Bindings)
            {
                if (bindingElement.Name == "BasicHttpBinding_ITargaQueryLog")
                {
                    bhb = bindingElement;
                    break;
                }
            }

            if (bhb == null)
            {
                // The binding is created with default settings and only its name, the same name
                // the endpoint's bindingConfiguration uses.
                bhb = new System.ServiceModel.Configuration.BasicHttpBindingElement("BasicHttpBinding_ITargaQueryLog");
                serviceModel.Bindings.BasicHttpBinding.Bindings.Add(bhb);
                modified = true;
            }

            System.ServiceModel.Configuration.ChannelEndpointElement endPointElement = null;
            foreach (System.ServiceModel.Configuration.ChannelEndpointElement endpoint in serviceModel.Client.Endpoints)
            {
                if (endpoint.Name == "BasicHttpBinding_ITargaQueryLog")
                {
                    endPointElement = endpoint;
                    break;
                }
            }

            if (endPointElement == null)
            {
                // Endpoint properties are set before it joins the collection; Save then writes it
                // under client.
                endPointElement = new System.ServiceModel.Configuration.ChannelEndpointElement();
                endPointElement.Name = "BasicHttpBinding_ITargaQueryLog";
                endPointElement.Binding = "basicHttpBinding";
                endPointElement.BindingConfiguration = "BasicHttpBinding_ITargaQueryLog";
                endPointElement.Contract = "ITargaQueryLog";
                serviceModel.Client.Endpoints.Add(endPointElement);
                modified = true;
            }

            // Saving only on change leaves the file as it was when both entries already exist.
            if (modified)
                conf.Save();
        }

        /// <summary>
        /// Entry point: upgrades the file from its stored revision to CurrentVersion by calling the
        /// numbered steps in order.
        /// </summary>
        public void UpdateConfig()
        {
            // Each pass runs one step, keyed on the revision read once at the start. A step that
            // returns false leaves the stored revision unchanged, but the loop still moves on, so
            // later steps run against a file whose recorded revision lags behind. Example:
            // GetVersion returns 3 and checkVersion3 fails, so ConfigVersion stays 3 while steps 4
            // to 11 still run, and the next run starts again from step 3.
            for(int i=GetVersion();i<CurrentVersion;i++)
            {
                // Exactly one branch matches each i, and each step reloads the file, so writes
                // from one step are visible to the next.
                if (i == 0)
                    UpdateVersion0();
                if (i == 1)
                    UpdateVersion1();
                if (i == 2)
                    UpdateVersion2();
                if (i == 3)
                    UpdateVersion3();
                if (i == 4)
                    UpdateVersion4();
                if (i == 5)
                    UpdateVersion5();
                if (i == 6)
                    UpdateVersion6();
                if (i == 7)
                    UpdateVersion7();
                if (i == 8)
                    UpdateVersion8();
                if (i == 9)
                    UpdateVersion9();
                if (i == 10)
                    UpdateVersion10();
                if (i == 11)
                    UpdateVersion11();
            }
        }


        /// <summary>
        /// Walks system.serviceModel, bindings and basicHttpBinding, taking the first of each at
        /// any depth, and returns that basicHttpBinding element, or null as soon as a level is
        /// missing. It creates nothing, so steps 7, 8, 10 and 11 depend on that structure being in
        /// the file, as step 1 builds it.
        /// </summary>
        System.Xml.Linq.XElement getSystemServiceModelBindingsBasicHttpBindingElement(System.Xml.Linq.XDocument document)
        {
            var result = from x in document.Root.Descendants("system.serviceModel")
                         select x;

            if (result.Count() == 0)
                return null;

            var allBindingsElements = from x in result.First().Descendants("bindings")
                                      select x;

            if (allBindingsElements.Count() == 0)
                return null;

            var basicHttpBindingElements = from x in allBindingsElements.First().Descendants("basicHttpBinding")
                                           select x;

            if (basicHttpBindingElements.Count() == 0)
                return null;

            return basicHttpBindingElements.First();

        }

        /// <summary>
        /// Like the basicHttpBinding helper but for customBinding: returns null when
        /// system.serviceModel or bindings is missing, and otherwise returns the first
        /// customBinding under bindings, appending an empty one if there is none. The appended
        /// element changes only the in-memory document, so the caller must save it.
        /// </summary>
        System.Xml.Linq.XElement getSystemServiceModelBindingsCustomBindingElement(System.Xml.Linq.XDocument document)
        {
            var result = from x in document.Root.Descendants("system.serviceModel")
                         select x;

            if (result.Count() == 0)
                return null;

            var allBindingsElements = from x in result.First().Descendants("bindings")
                                      select x;

            if (allBindingsElements.Count() == 0)
                return null;

            // customBinding is searched and created under this first bindings element.
            System.Xml.Linq.XElement bindingsElement = allBindingsElements.First();

            // find a customBinding
            var customBindingElements = from x in bindingsElement.Descendants("customBinding")
                                        select x;

            System.Xml.Linq.XElement customBindingElement;
            if (customBindingElements.Count() == 0)
            {
                customBindingElement = new System.Xml.Linq.XElement("customBinding");
                bindingsElement.Add(customBindingElement);
            }
            else
                customBindingElement = customBindingElements.First();

            return customBindingElement;

        }

        /// <summary>
        /// Returns the first client element under the first system.serviceModel, or null when
        /// either is missing; it never creates them, unlike steps 1, 3 and 5, which add client when
        /// absent.
        /// </summary>
        System.Xml.Linq.XElement getSystemServiceModelClientElement(System.Xml.Linq.XDocument document)
        {
            var result = from x in document.Root.Descendants("system.serviceModel")
                         select x;

            if (result.Count() == 0)
                return null;

            var clientElements = from x in result.First().Descendants("client")
                                 select x;

            if (clientElements.Count() == 0)
                return null;

            return clientElements.First();
        }

       /// <summary>
       /// Returns the first appSettings element anywhere in the document, or null; checkVersion10
       /// adds its key under whatever this returns.
       /// </summary>
       System.Xml.Linq.XElement getAppSettingsElement(System.Xml.Linq.XDocument document)
        {
            var result = from x in document.Root.Descendants("appSettings")
                         select x;

            if (result.Count() == 0)
                return null;

            return result.First();
        }

        /// <summary>
        /// Sets maxReceivedMessageSize on the IRFrameworkSoap binding to 10000000 bytes,
        /// overwriting a different value.
        /// </summary>
        void CheckInfocarRepairFrameworkSoapBindingElement(System.Xml.Linq.XElement infocarRepairFrameworkSoapBindingElement)
        {
            checkAttribute(infocarRepairFrameworkSoapBindingElement, "maxReceivedMessageSize", "10000000");
        }
    }
}
