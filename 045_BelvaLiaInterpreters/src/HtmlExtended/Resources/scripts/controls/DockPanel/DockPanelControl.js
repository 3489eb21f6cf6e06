// Stand-in for the web client's DockPanel control module (the first commit has none): JsonInterpreter puts the type module in place of the controlType placeholder.
define([{{ controlType }}], function (controlType) {
    return { control: 'DockPanel', type: controlType };
});
