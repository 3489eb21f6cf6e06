define([], function () { return []; });
