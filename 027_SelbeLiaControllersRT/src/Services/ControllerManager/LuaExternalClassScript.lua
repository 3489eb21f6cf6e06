-- Заглушка внешнего функционального блока {CLASS}: блок исполняет контроллер, в среде разработки
-- экземпляр только хранит свои значения, а вызов блока ничего не делает.
{CLASS} = {}
{CLASS}.__index = function(self, name)
  local value = rawget({CLASS}, name)
  if value ~= nil then return value end
  return rawget(self, '__VarValues')[name]
end
{CLASS}.__newindex = function(self, name, value)
  rawget(self, '__VarValues')[name] = value
end
{CLASS}.__call = function(self) end
setmetatable({CLASS}, { __call = function(cls, init)
  local obj = { __VarValues = {} }
  for name, value in pairs(init or {}) do obj.__VarValues[name] = value end
  return setmetatable(obj, cls)
end })
