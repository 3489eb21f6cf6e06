define([], function () { return [ ] });
