// Type factory configuration: JsonInterpreter fills in the type modules of the project types.
define([
{{ dependencies }}
], function (
{{ arguments }}
) {
    var typeMap = {};
{{ assignments }}
    return typeMap;
});
