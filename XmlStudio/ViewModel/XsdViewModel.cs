/*
 * Extends the XML view model with commands for XML Schema documents: creating a schema root or a
 * child schema element, editing an element, and checking the schema. The constructor registers
 * each command with its handler, and UnregisterCommands removes them. The create and edit handlers
 * open EditXsdElementDialog on an element view model. They call the controller or save only when
 * the dialog returns true. Exceptions in every handler go through the default Enterprise Library
 * policy, which decides whether they are rethrown.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling;
using XmlStudio.Controllers.Interfaces;
using XmlStudio.DataLayer;
using XmlStudio.Dialogs;
using XmlStudio.Enums;
using XmlStudio.Interfaces;
using XmlStudio.ViewModel.Node;

namespace XmlStudio.ViewModel
{
    public class XsdViewModel : XmlViewModel
    {
        private readonly IXsdModel xsdModel;

        /// <summary>
        /// These routed commands are static and shared across instances, and registration ties them
        /// to this instance's handlers.
        /// </summary>
        public static readonly RoutedCommand CreateXsdElementCommand = new RoutedCommand("CreateXsdElement", typeof (XsdViewModel));
        public static readonly RoutedCommand EditXsdElementCommand = new RoutedCommand("EditXsdElement", typeof (XsdViewModel));
        public static readonly RoutedCommand CheckXsdCommand = new RoutedCommand("CheckXsd", typeof (XsdViewModel));

        public XsdViewModel(App application, IController controller, IXsdModel model, IXmlView view) : base(application, controller, model, view)
        {
            xsdModel = model;
            // TryFindResource returns null when the resource is missing, and in that case
            // RootContextMenu is null.
            rootContextMenu = Application.Current.TryFindResource("DesignerCanvasContextMenuXsd") as ContextMenu;

            RegisterCommands();
        }

        public override ContextMenu RootContextMenu
        {
            get { return rootContextMenu; }
        }

        /// <summary>
        /// The base commands are removed first, then the three schema commands that
        /// RegisterCommands added.
        /// </summary>
        public override void UnregisterCommands()
        {
            base.UnregisterCommands();

            UnregisterCommand(CreateXsdElementCommand);
            UnregisterCommand(EditXsdElementCommand);
            UnregisterCommand(CheckXsdCommand);
        }

        private void RegisterCommands()
        {
            // The casts pass null when the parameter has another type, and CreateXsdElement treats
            // a null parameter as a request to create the schema root.
            RegisterCommand(CreateXsdElementCommand, param => CanCreateXsdElement(param), param => CreateXsdElement(param as CreateXsdElementParam));
            RegisterCommand(EditXsdElementCommand, param => CanEditXsdElement(param), param => EditXsdElement(param as EditXsdElementParam));
            RegisterCommand(CheckXsdCommand, param => CanCheckXsd(param), param => CheckXsd(param));
        }

        private bool CanCheckXsd(object param)
        {
            return true;
        }

        private void CheckXsd(object param)
        {
            try
            {
                controller.CheckXsd();
            }
            catch (Exception ex)
            {
                // A bare throw rethrows the original exception with its stack trace intact.
                var rethrow = ExceptionPolicy.HandleException(ex, DefaultExceptionPolicy);
                if (rethrow)
                    throw;
            }
        }

        private bool CanEditXsdElement(object param)
        {
            return true;
        }

        private void EditXsdElement(EditXsdElementParam param)
        {
            try
            {
                var dialog = new EditXsdElementDialog(param.Element, param.ElementType, null, xsdModel);
                var result = dialog.ShowDialog();

                // ShowDialog returns a nullable bool, and only an explicit true counts as
                // acceptance, so closing or cancelling saves nothing.
                if (result != null && (bool) result)
                {
                    SaveXmlElement(param.Element);
                }
            }
            catch (Exception ex)
            {
                var rethrow = ExceptionPolicy.HandleException(ex, DefaultExceptionPolicy);
                if (rethrow)
                    throw;
            }
        }

        private bool CanCreateXsdElement(object param)
        {
            // A null parameter means creating the root, which is allowed only while no root
            // exists. Any non-null parameter is always allowed.
            if (param == null && root != null)
                return false;
            return true;
        }

        private void CreateXsdElement(CreateXsdElementParam param)
        {
            try
            {
                if (param == null)
                {
                    // A schema element in the XML Schema namespace is built first. The user fills
                    // its required attributes before the controller creates it as the root.
                    var node = controller.CreateElementSchema(null, null, null, null, null, null, null, "http://www.w3.org/2001/XMLSchema", null, null);
                    XmlElementViewModel element = CreateVertex(node, model.Mode, view as MainWindow) as XmlElementViewModel;
                    if (element == null)
                        throw new InvalidOperationException("Created view model is invalid!");
                    var dialog = new EditXsdElementDialog(element, XsdElement.Schema, XsdAttributeFactory.ListRequiredAttributes(XsdElement.Schema), xsdModel);
                    var result = dialog.ShowDialog();

                    if (result != null && (bool) result)
                    {
                        controller.CreateRootElement(element.Prefix, element.LocalName, element.NamespaceURI, element.Attributes);
                    }
                }
                else
                {
                    // The element name comes from the requested schema element type. On acceptance
                    // the element is appended as the last child of param.Node, with its attributes
                    // keyed by qualified name. Duplicate names make ToDictionary throw, and the
                    // catch passes that exception to the policy.
                    var node = controller.CreateXsdElement(XsdElementParser.GetElementName(param.ElementType));
                    XmlElementViewModel element = CreateVertex(node, model.Mode, view as MainWindow) as XmlElementViewModel;
                    if (element == null)
                        throw new InvalidOperationException("Created view model is invalid!");
                    var dialog = new EditXsdElementDialog(element,  param.ElementType,  XsdAttributeFactory.ListRequiredAttributes(param.ElementType), xsdModel);
                    var result = dialog.ShowDialog();

                    if (result != null && (bool) result)
                    {
                        controller.AddChildElement(param.Node, element.Prefix, element.NamespaceURI, element.LocalName, element.Attributes.ToDictionary<IBigXmlAttribute, string>(x => x.Name), InsertMode.Last, null);
                    }
                }

            }
            catch (Exception ex)
            {
                var rethrow = ExceptionPolicy.HandleException(ex, DefaultExceptionPolicy);
                if (rethrow)
                    throw;
            }
        }
    }
}
