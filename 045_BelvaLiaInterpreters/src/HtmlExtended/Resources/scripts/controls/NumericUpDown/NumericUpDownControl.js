// Stand-in for the web client's NumericUpDown control module (the first commit has none): JsonInterpreter puts the type module in place of the controlType placeholder.
define([{{ controlType }}], function (controlType) {
    return { control: 'NumericUpDown', type: controlType };
});
