namespace BelvaLia.Interpreters.Core.Elements{public class TableColumnElement:ShapeElement{public string Definition { get; set; }public TableColumnElement(string definiton){Definition=definiton;}}}
