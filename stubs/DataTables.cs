// Stands in for DataTables.Mvc: the request of a DataTables table (draw, start, length, search[value],
// columns[i][data], order[i][column], order[i][dir]), its model binder, and the JSON answer.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;

namespace DataTables.Mvc
{
    public interface IDataTablesRequest
    {
        int Draw { get; }
        int Start { get; }
        int Length { get; }
        Search Search { get; }
        ColumnCollection Columns { get; }
    }

    public class Search
    {
        public string Value { get; set; }
    }

    public class Column
    {
        public enum OrderDirection { Ascendant, Descendant }

        public string Data { get; set; }
        public bool IsOrdered { get; set; }
        public int OrderNumber { get; set; }
        public OrderDirection SortDirection { get; set; }
    }

    public class ColumnCollection : List<Column>
    {
        public IEnumerable<Column> GetSortedColumns() => this.Where(c => c.IsOrdered).OrderBy(c => c.OrderNumber);
    }

    public class DataTablesBinder : IModelBinder
    {
        private class Request : IDataTablesRequest
        {
            public int Draw { get; set; }
            public int Start { get; set; }
            public int Length { get; set; }
            public Search Search { get; set; }
            public ColumnCollection Columns { get; } = new ColumnCollection();
        }

        public object BindModel(ControllerContext controllerContext, ModelBindingContext bindingContext)
        {
            var http = controllerContext.HttpContext.Request;
            var values = http.HttpMethod == "POST" ? http.Form : http.QueryString;
            int number;
            var request = new Request
            {
                Draw = int.TryParse(values["draw"], out number) ? number : 0,
                Start = int.TryParse(values["start"], out number) ? number : 0,
                Length = int.TryParse(values["length"], out number) ? number : 0,
                Search = new Search { Value = values["search[value]"] ?? string.Empty }
            };
            for (int i = 0; values["columns[" + i + "][data]"] != null; i++)
                request.Columns.Add(new Column { Data = values["columns[" + i + "][data]"] });
            for (int i = 0; int.TryParse(values["order[" + i + "][column]"], out number) && number < request.Columns.Count; i++)
            {
                var column = request.Columns[number];
                column.IsOrdered = true;
                column.OrderNumber = i;
                column.SortDirection = values["order[" + i + "][dir]"] == "desc" ? Column.OrderDirection.Descendant : Column.OrderDirection.Ascendant;
            }
            return request;
        }
    }

    public class DataTablesResponse
    {
        public DataTablesResponse(int draw, IEnumerable data, int recordsFiltered, int recordsTotal)
        {
            this.draw = draw;
            this.data = data;
            this.recordsFiltered = recordsFiltered;
            this.recordsTotal = recordsTotal;
        }

        public int draw { get; }
        public int recordsTotal { get; }
        public int recordsFiltered { get; }
        public IEnumerable data { get; }
    }
}
