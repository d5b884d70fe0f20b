// Stand-in for Rotativa's ViewAsPdf (package Rotativa, not served here): renders the named view with
// the model to HTML and has Debian's wkhtmltopdf turn it into a PDF.
using System.Diagnostics;
using System.IO;
using System.Web.Mvc;

namespace Rotativa.MVC
{
    public class ViewAsPdf : ActionResult
    {
        private readonly string _viewName;
        private readonly object _model;

        public ViewAsPdf(string viewName, object model)
        {
            _viewName = viewName;
            _model = model;
        }

        public override void ExecuteResult(ControllerContext context)
        {
            string html;
            using (var writer = new StringWriter())
            {
                var view = ViewEngines.Engines.FindView(context, _viewName, null).View;
                var viewContext = new ViewContext(context, view, new ViewDataDictionary(_model), context.Controller.TempData, writer);
                view.Render(viewContext, writer);
                html = writer.ToString();
            }
            // This runs wkhtmltopdf from the PATH, reading HTML on standard input and writing the
            // PDF to standard output, where Rotativa runs the executable from its configured
            // folder.
            var start = new ProcessStartInfo("wkhtmltopdf", "--quiet - -")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            using (var process = Process.Start(start))
            using (var pdf = new MemoryStream())
            {
                process.StandardInput.Write(html);
                process.StandardInput.Close();
                process.StandardOutput.BaseStream.CopyTo(pdf);
                process.WaitForExit();
                var response = context.HttpContext.Response;
                response.ContentType = "application/pdf";
                response.BinaryWrite(pdf.ToArray());
            }
        }
    }
}
