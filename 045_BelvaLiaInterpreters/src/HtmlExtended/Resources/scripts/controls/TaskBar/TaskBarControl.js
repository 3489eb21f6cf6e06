// TaskBar control of a project type; JsonInterpreter puts the type module in place of the controlType placeholder.
define([{{ controlType }}], function (controlType) {
    return { control: 'TaskBar', type: controlType };
});
