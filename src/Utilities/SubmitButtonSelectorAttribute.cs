using System;
using System.Reflection;
using System.Web.Mvc;

namespace ZENTEVEL.Utilities
{
    /// <summary>Selects the action when the posted value of the field Name (the submit button pressed) equals Argument.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class SubmitButtonSelectorAttribute : ActionNameSelectorAttribute
    {
        public string Name { get; set; }
        public string Argument { get; set; }

        public override bool IsValidName(ControllerContext controllerContext, string actionName, MethodInfo methodInfo)
        {
            var value = controllerContext.Controller.ValueProvider.GetValue(Name);
            return value != null && value.AttemptedValue == Argument;
        }
    }
}
