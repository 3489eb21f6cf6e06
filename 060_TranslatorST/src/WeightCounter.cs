using System;
using TranslatorST.DataTypes;

namespace TranslatorST
{
  public class WeightCounter
  {
    public const Int32 MaxWeight = 1000;
    /// <summary> Определение вероятности преобразования типа expectedType в типа actualType </summary>
    /// <param name="expectedType"> Ожидаемый тип результата </param>
    /// <param name="actualType"> Вычисленный тип результата </param>
    public static Int32 GetWeight(IType expectedType, IType actualType)
    {
      // Identical type objects cost nothing, so an exact match always wins over any conversion.
      if (expectedType == actualType)
        return 0;

      // Only elementary types can be scored; any other mismatched pair gets MaxWeight.
      ElementaryType expected = expectedType as ElementaryType;
      ElementaryType actual = actualType as ElementaryType;
      if (expected == null || actual == null)
        return MaxWeight;

      //Если a родительский тип b, то создавать бонусный вес не даем
      if (expected.IsGenericType && ElementaryType.AIsCommonOfB(expected, actual))
        return 1;

      // The base cost grows with the size gap. For example, sizes 4 and 2 give 3, a different
      // Common adds 8 to make 11, and real expected with integral actual adds 8 more to make 19.
      int weight = Math.Abs(actual.TypeSize - expected.TypeSize) + 1;
      if (actual.IsGenericType && ElementaryType.AIsCommonOfB(actual, expected))
        return weight;

      if (expected.Common == actual.Common)
        return weight;

      // Crossing between type families costs 8 extra.
      weight += 8;
      // The second penalty applies only when the expected type is real and the actual type is
      // integral.
      if (!expected.IsReal || !actual.IsIntegral)
        return weight;

      //Наказываем еще приведение не целочисленного типа в целочисленный
      return weight + 8;
    }
  }
}
