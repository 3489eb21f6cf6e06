/*
 * Checks that eleven text fields of the OPC UA "other settings" view model each hold a whole
 * number of zero or more. Every field goes through the same three-step chain. The chain first
 * checks that the field is not empty, then that it parses as a 32-bit integer, then that the
 * number is not negative. Each step is nested in the previous one's DependentRules, so a later
 * step runs only after the earlier one passes. A field therefore reports at most one message, and
 * the fields are checked independently of each other.
 */
using System;
using FluentValidation;

namespace SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.DT.ViewModels.Validate
{
    /// <summary>
    /// FluentValidation validator. Callers pass an OpcUaOtherSettingsViewModel to Validate and read
    /// the per-property errors, each tagged with the message set on the failing step.
    /// </summary>
    public class OpcUaOtherSettingsValidate : AbstractValidator<OpcUaOtherSettingsViewModel>
    {
        /// <summary>
        /// Every rule is registered here, once per validator instance, and no state is kept between
        /// validations. The eleven blocks differ only in the property and the field name inside the
        /// messages. A new setting of the same kind can copy one block, but it must keep the
        /// nesting so the conversion step stays protected.
        /// </summary>
        public OpcUaOtherSettingsValidate()
        {
            // NotEmpty on a string fails for null, "" and whitespace-only text such as "  ". Those
            // values stop here and never reach the parse or sign checks, so Convert.ToInt32 later
            // never sees null.
            RuleFor(property => property.MaxNodesForAttributeRequest).NotEmpty()
                                       .WithMessage("Поле MaxNodesForAttributeRequest не может быть пустым")
                                       .DependentRules(() =>
                                       {
                                           // This runs only when the field is non-empty. It
                                           // rejects text that is not an integer, for example
                                           // "abc" or "1.5". It also rejects integers outside the
                                           // Int32 range, such as "99999999999", because TryParse
                                           // returns false on overflow instead of throwing.
                                           RuleFor(property => property.MaxNodesForAttributeRequest)
                                                  .Must(value =>
                                                  {
                                                      // The parsed number in val is thrown away. This
                                                      // lambda only reports whether parsing succeeded, and
                                                      // the sign check below parses the text again.
                                                      int val;
                                                      // With the default integer style and the current
                                                      // culture, surrounding spaces and a leading sign are
                                                      // allowed. So " 7 " and "+3" pass and "-5" also
                                                      // passes this step. Negative values are caught by
                                                      // the next step.
                                                      return Int32.TryParse(value, out val);
                                                  })
                                                  .WithMessage("Поле MaxNodesForAttributeRequest должно иметь цифровое значение")
                                                  .DependentRules(() =>
                                                  {
                                                      // Convert.ToInt32 throws FormatException or
                                                      // OverflowException on bad text. It is safe here
                                                      // only because this rule sits inside the TryParse
                                                      // rule's DependentRules, and both calls parse with
                                                      // the current culture. The comparison is >= 0, so
                                                      // "0" passes and "-1" fails with this message.
                                                      RuleFor(property => property.MaxNodesForAttributeRequest)
                                                             .Must(value => Convert.ToInt32(value) >= 0)
                                                             .WithMessage("Поле MaxNodesForAttributeRequest должно быть положительным.");
                                                  });
                                       });

            // Same empty, integer, then non-negative chain for MaxReferencesReturned. A failure
            // here does not stop the checks on MaxNodesForAttributeRequest or on any other
            // property.
            RuleFor(property => property.MaxReferencesReturned).NotEmpty()
                                       .WithMessage("Поле MaxReferencesReturned не может быть пустым")
                                       .DependentRules(() =>
                                       {
                                           // Reached only for non-empty text. Non-numeric or
                                           // out-of-range text yields this property's "must be
                                           // numeric" message and ends its chain.
                                           RuleFor(property => property.MaxReferencesReturned)
                                                  .Must(value =>
                                                  {
                                                      int val;
                                                      return Int32.TryParse(value, out val);
                                                  })
                                                  .WithMessage("Поле MaxReferencesReturned должно иметь цифровое значение")
                                                  .DependentRules(() =>
                                                  {
                                                      // Reached only after a successful parse, so the
                                                      // conversion cannot throw. For example "25" passes
                                                      // and "-25" fails.
                                                      RuleFor(property => property.MaxReferencesReturned)
                                                             .Must(value => Convert.ToInt32(value) >= 0)
                                                             .WithMessage("Поле MaxReferencesReturned должно быть положительным.");
                                                  });
                                       });

            // ReadPeriod uses the same three steps. Worked cases: "" gives only the empty message,
            // "x" gives only the numeric message, "-100" gives only the sign message, and "1000"
            // gives none.
            RuleFor(property => property.ReadPeriod).NotEmpty()
                                                    .WithMessage("Поле ReadPeriod не может быть пустым")
                                                    .DependentRules(() =>
                                                    {
                                                        // Runs only when ReadPeriod is non-empty, and it is
                                                        // the only step that screens out text
                                                        // Convert.ToInt32 could not handle.
                                                        RuleFor(property => property.ReadPeriod)
                                                               .Must(value =>
                                                               {
                                                                   int val;
                                                                   return Int32.TryParse(value, out val);
                                                               })
                                                               .WithMessage("Поле ReadPeriod должно иметь цифровое значение")
                                                               .DependentRules(() =>
                                                               {
                                                                   // Zero is accepted, so a ReadPeriod of "0" validates
                                                                   // without error.
                                                                   RuleFor(property => property.ReadPeriod)
                                                                          .Must(value => Convert.ToInt32(value) >= 0)
                                                                          .WithMessage("Поле ReadPeriod должно быть положительным.");
                                                               });
                                                    });

            // WritePeriod follows the identical chain, and its errors are reported under the
            // WritePeriod property alone.
            RuleFor(property => property.WritePeriod).NotEmpty()
                                                     .WithMessage("Поле WritePeriod не может быть пустым")
                                                     .DependentRules(() =>
                                                     {
                                                         // Runs only when WritePeriod is non-empty, and keeps
                                                         // non-integer or overflowing text away from the
                                                         // conversion in the next step.
                                                         RuleFor(property => property.WritePeriod)
                                                                .Must(value =>
                                                                {
                                                                    int val;
                                                                    return Int32.TryParse(value, out val);
                                                                })
                                                                .WithMessage("Поле WritePeriod должно иметь цифровое значение")
                                                                .DependentRules(() =>
                                                                {
                                                                                // Nested under the parse check. Moving this rule out
                                                                                // of that DependentRules block would make "abc"
                                                                                // throw from Convert.ToInt32 instead of producing a
                                                                                // validation message.
                                                                                RuleFor(property => property.WritePeriod)
                                                                                       .Must(value => Convert.ToInt32(value) >= 0)
                                                                                       .WithMessage("Поле WritePeriod должно быть положительным.");
                                                                });
                                                     });

            // KeepAlive uses the same chain. Whitespace around a number, as in " 30", passes all
            // three steps because both NotEmpty and the integer parse tolerate it.
            RuleFor(property => property.KeepAlive).NotEmpty()
                                                   .WithMessage("Поле KeepAlive не может быть пустым")
                                                   .DependentRules(() =>
                                                   {
                                                       RuleFor(property => property.KeepAlive)
                                                              .Must(value =>
                                                              {
                                                                  int val;
                                                                  return Int32.TryParse(value, out val);
                                                              })
                                                              .WithMessage("Поле KeepAlive должно иметь цифровое значение")
                                                              .DependentRules(() =>
                                                              {
                                                                  // Runs only after KeepAlive parsed, and accepts 0 as
                                                                  // well as any positive Int32 up to 2147483647.
                                                                  RuleFor(property => property.KeepAlive)
                                                                         .Must(value => Convert.ToInt32(value) >= 0)
                                                                         .WithMessage("Поле KeepAlive должно быть положительным.");
                                                              });
                                                   });

            // UnsuccessfulAttempts uses the same chain. Because the steps are nested, an empty
            // value reports one message rather than three.
            RuleFor(property => property.UnsuccessfulAttempts).NotEmpty()
                                                              .WithMessage("Поле UnsuccessfulAttempts не может быть пустым")
                                                              .DependentRules(() =>
                                                              {
                                                                  RuleFor(property => property.UnsuccessfulAttempts)
                                                                         .Must(value =>
                                                                         {
                                                                             int val;
                                                                             return Int32.TryParse(value, out val);
                                                                         })
                                                                         .WithMessage("Поле UnsuccessfulAttempts должно иметь цифровое значение")
                                                                         .DependentRules(() =>
                                                                         {
                                                                             // Runs only after a successful parse. "3" passes and
                                                                             // "-3" fails with this property's sign message.
                                                                             RuleFor(property => property.UnsuccessfulAttempts)
                                                                                    .Must(value => Convert.ToInt32(value) >= 0)
                                                                                    .WithMessage("Поле UnsuccessfulAttempts должно быть положительным.");
                                                                         });
                                                              });

            // SubscribeAttributesPerQuery uses the same chain. Its value is checked only as a
            // non-negative integer, with no upper bound besides the Int32 limit enforced by the
            // parse.
            RuleFor(property => property.SubscribeAttributesPerQuery).NotEmpty()
                                                                     .WithMessage("Поле SubscribeAttributesPerQuery не может быть пустым")
                                                                     .DependentRules(() =>
                                                                     {
                                                                         RuleFor(property => property.SubscribeAttributesPerQuery)
                                                                                .Must(value =>
                                                                                {
                                                                                    int val;
                                                                                    return Int32.TryParse(value, out val);
                                                                                })
                                                                                .WithMessage("Поле SubscribeAttributesPerQuery должно иметь цифровое значение")
                                                                                .DependentRules(() =>
                                                                                {
                                                                                    // Runs only after the parse succeeded, so
                                                                                    // Convert.ToInt32 returns the same number TryParse
                                                                                    // produced.
                                                                                    RuleFor(property => property.SubscribeAttributesPerQuery)
                                                                                           .Must(value => Convert.ToInt32(value) >= 0)
                                                                                           .WithMessage("Поле SubscribeAttributesPerQuery должно быть положительным.");
                                                                                });
                                                                     });

            // PeriodOfHistoricalData follows the same three steps and is validated independently
            // of the other period fields. No rule compares one field with another.
            RuleFor(property => property.PeriodOfHistoricalData).NotEmpty()
                                                                .WithMessage("Поле PeriodOfHistoricalData не может быть пустым")
                                                                .DependentRules(() =>
                                                                {
                                                                    RuleFor(property => property.PeriodOfHistoricalData)
                                                                           .Must(value =>
                                                                           {
                                                                               int val;
                                                                               return Int32.TryParse(value, out val);
                                                                           })
                                                                           .WithMessage("Поле PeriodOfHistoricalData должно иметь цифровое значение")
                                                                           .DependentRules(() =>
                                                                           {
                                                                               // Runs only once PeriodOfHistoricalData is known to
                                                                               // be an integer. "0" passes and any leading minus
                                                                               // fails.
                                                                               RuleFor(property => property.PeriodOfHistoricalData)
                                                                                      .Must(value => Convert.ToInt32(value) >= 0)
                                                                                      .WithMessage("Поле PeriodOfHistoricalData должно быть положительным.");
                                                                           });
                                                                });

            // AmountReturnedArhivalRecords uses the same empty, integer, non-negative chain, and
            // the messages embed the property name exactly as spelled.
            RuleFor(property => property.AmountReturnedArhivalRecords).NotEmpty()
                                                                      .WithMessage("Поле AmountReturnedArhivalRecords не может быть пустым")
                                                                      .DependentRules(() =>
                                                                      {
                                                                          RuleFor(property => property.AmountReturnedArhivalRecords)
                                                                                 .Must(value =>
                                                                                 {
                                                                                     int val;
                                                                                     return Int32.TryParse(value, out val);
                                                                                 })
                                                                                 .WithMessage("Поле AmountReturnedArhivalRecords должно иметь цифровое значение")
                                                                                 .DependentRules(() =>
                                                                                 {
                                                                                     // Runs only after a successful parse. A value such
                                                                                     // as "2147483648" never gets here, because TryParse
                                                                                     // already rejected it as out of range.
                                                                                     RuleFor(property => property.AmountReturnedArhivalRecords)
                                                                                            .Must(value => Convert.ToInt32(value) >= 0)
                                                                                            .WithMessage("Поле AmountReturnedArhivalRecords должно быть положительным.");
                                                                                 });
                                                                      });

            // TimeForRequestArhiveData uses the same chain. At most one of its three messages can
            // appear for a given value.
            RuleFor(property => property.TimeForRequestArhiveData).NotEmpty()
                                                   .WithMessage("Поле TimeForRequestArhiveData не может быть пустым")
                                                   .DependentRules(() =>
                                                   {
                                                       RuleFor(property => property.TimeForRequestArhiveData)
                                                              .Must(value =>
                                                              {
                                                                  int val;
                                                                  return Int32.TryParse(value, out val);
                                                              })
                                                              .WithMessage("Поле TimeForRequestArhiveData должно иметь цифровое значение")
                                                              .DependentRules(() =>
                                                              {
                                                                  // Runs only after the parse step, so the conversion
                                                                  // cannot throw. Zero and any positive integer pass.
                                                                  RuleFor(property => property.TimeForRequestArhiveData)
                                                                         .Must(value => Convert.ToInt32(value) >= 0)
                                                                         .WithMessage("Поле TimeForRequestArhiveData должно быть положительным.");
                                                              });
                                                   });

            // DepthReadingArhiveAtStart is the last field and follows the same chain as the ten
            // above it.
            RuleFor(property => property.DepthReadingArhiveAtStart).NotEmpty()
                                                   .WithMessage("Поле DepthReadingArhiveAtStart не может быть пустым")
                                                   .DependentRules(() =>
                                                   {
                                                       RuleFor(property => property.DepthReadingArhiveAtStart)
                                                              .Must(value =>
                                                              {
                                                                  int val;
                                                                  return Int32.TryParse(value, out val);
                                                              })
                                                              .WithMessage("Поле DepthReadingArhiveAtStart должно иметь цифровое значение")
                                                              .DependentRules(() =>
                                                              {
                                                                  // Runs only after a successful parse. "-1" fails
                                                                  // here while "0" and "10" pass, completing the
                                                                  // validator's rules.
                                                                  RuleFor(property => property.DepthReadingArhiveAtStart)
                                                                         .Must(value => Convert.ToInt32(value) >= 0)
                                                                         .WithMessage("Поле DepthReadingArhiveAtStart должно быть положительным.");
                                                              });
                                                   });
        }
    }
}
