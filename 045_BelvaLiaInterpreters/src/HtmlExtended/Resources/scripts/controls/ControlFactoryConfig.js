// Control factory configuration: JsonInterpreter fills in the control modules of the project types.
define([
{{ dependencies }}
], function (
{{ arguments }}
) {
    var controlMap = {};
{{ assignments }}
    return controlMap;
});
