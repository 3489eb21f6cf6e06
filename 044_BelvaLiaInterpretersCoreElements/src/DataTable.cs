namespace BelvaLia.Interpreters.Core.Elements{public class DataTable:ShapeElement{public DataTable(){}}}
