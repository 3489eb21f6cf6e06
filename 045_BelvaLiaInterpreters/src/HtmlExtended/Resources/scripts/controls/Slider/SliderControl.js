// Stand-in for the web client's Slider control module (the first commit has none): JsonInterpreter puts the type module in place of the controlType placeholder.
define([{{ controlType }}], function (controlType) {
    return { control: 'Slider', type: controlType };
});
