/*
 * Turns several kinds of input into form definitions and populated forms: generated test fields,
 * search responses holding either shortlists or retrieved fields, result sets of records, plain
 * string arrays, and task details with nested sub tasks. Each path first builds a form def through
 * MakeFormDef or MakeResultSetFormDef, with roles taken from a comma-separated list. It then
 * builds field defs through CreateDataDef and CreateFieldDef, numbering fields from 1 and tying
 * each one to a section id, and some paths also pick title field ids from the section layout. The
 * form is constructed as NotCompleted, filled from the input, and only at the end moved to the
 * requested state by ChangeFormState. The class keeps no state of its own; ids come from static
 * generators, and field types are looked up by description in the static FpConfig.FieldTypeDefs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Priveno.Net.Fp
{
    /// <summary>
    /// Has no fields, so one instance can serve any number of builds. Ids come from
    /// FpIdClient.GetDecimalId, except in the task builder, which takes its top form id from the
    /// caller and draws sub task ids from FpIdServer.GetRandomDecimalId.
    /// </summary>
    public class FpFormBuilder
    {
        /// <summary>
        /// CreateTestForm
        /// </summary>
        /// <param name="formState"></param>
        /// <param name="user"></param>
        /// <param name="dateTimeProvider"></param>
        /// <param name="cryptoCompClientProvider"></param>
        /// <param name="deviceId"></param>
        /// <param name="fieldCount"></param>
        /// <param name="fieldTextLength"></param>
        /// <param name="roleName"></param>
        /// <param name="latitudeWgs84"></param>
        /// <param name="longitudeWgs84"></param>
        /// <returns></returns>
        public IFpForm CreateTestForm(FormState formState, IFpUser user, IFpDateTimeProvider dateTimeProvider, IFpCryptoCompClientProvider cryptoCompClientProvider, string deviceId, int fieldCount, int fieldTextLength, string roleName, double latitudeWgs84, double longitudeWgs84)
        {

            // Only the three identity strings are read from the user. roleName goes on as the
            // comma-separated role list, and accuracy is forwarded as 0.0 because this overload
            // has no accuracy parameter.
            string loginName = user.LoginName;
            string userDetails = user.UserDetails;
            string userEmail = user.UserEmail;
            return CreateTestForm(formState, loginName, userDetails, userEmail, dateTimeProvider, cryptoCompClientProvider, deviceId, fieldCount, fieldTextLength, roleName, latitudeWgs84, longitudeWgs84, 0.0);
        }

        /// <summary>
        /// CreateTestForm
        /// </summary>
        /// <param name="formState"></param>
        /// <param name="loginName"></param>
        /// <param name="userDetails"></param>
        /// <param name="userEmail"></param>
        /// <param name="dateTimeProvider"></param>
        /// <param name="cryptoCompClientProvider"></param>
        /// <param name="deviceId"></param>
        /// <param name="fieldCount"></param>
        /// <param name="fieldTextLength"></param>
        /// <param name="userRoles"></param>
        /// <param name="latitudeWgs84"></param>
        /// <param name="longitudeWgs84"></param>
        /// <returns></returns>
        [Obsolete("Deprecated, please use overload which includes accuracyMetres to supply accuracy in metres.")]
        public IFpForm CreateTestForm(FormState formState, string loginName, string userDetails, string userEmail, IFpDateTimeProvider dateTimeProvider, IFpCryptoCompClientProvider cryptoCompClientProvider, string deviceId, int fieldCount, int fieldTextLength, string userRoles, double latitudeWgs84, double longitudeWgs84)
        {
            // Forwards with an accuracy of 0.0 metres, so forms built through this overload carry
            // no real accuracy figure.
            return CreateTestForm(formState, loginName, userDetails, userEmail, dateTimeProvider, cryptoCompClientProvider, deviceId, fieldCount, fieldTextLength, userRoles, latitudeWgs84, longitudeWgs84, 0.0);
        }

        /// <summary>
        /// CreateTestForm
        /// </summary>
        /// <param name="formState"></param>
        /// <param name="loginName"></param>
        /// <param name="userDetails"></param>
        /// <param name="userEmail"></param>
        /// <param name="dateTimeProvider"></param>
        /// <param name="cryptoCompClientProvider"></param>
        /// <param name="deviceId"></param>
        /// <param name="fieldCount"></param>
        /// <param name="fieldTextLength"></param>
        /// <param name="userRoles"></param>
        /// <param name="latitudeWgs84"></param>
        /// <param name="longitudeWgs84"></param>
        /// <param name="accuracyMetres"></param>
        /// <returns></returns>
        public IFpForm CreateTestForm(FormState formState, string loginName, string userDetails, string userEmail, IFpDateTimeProvider dateTimeProvider, IFpCryptoCompClientProvider cryptoCompClientProvider, string deviceId, int fieldCount, int fieldTextLength, string userRoles, double latitudeWgs84, double longitudeWgs84, double accuracyMetres)
        {
            // Test forms get a fresh form def id, a 30-day retention period, the TEST marking and
            // an empty icon string. The form def starts with no sections, and every generated
            // field is placed in section 0.
            IFpFormDef formDef = MakeFormDef(FpIdClient.GetDecimalId(), "TestForm", "TFRM", "New Test Form", "", userRoles, "TEST", 30, FormType.Test, "Test", "");///name, inits,title,searchname
            // Field defs are numbered 1 to fieldCount under the new form def id; a fieldCount of
            // zero or less gives a form with no fields.
            List<IFpFieldDef> fieldDefs = CreateTestFieldDefs(formDef.FormDefId, fieldCount, fieldTextLength);
            formDef.FieldDefs = fieldDefs;
            // The form is built as NotCompleted with its own new id. The requested state is
            // applied only at the end, by ChangeFormState, once data, title and calculations are
            // in place.
            IFpForm form = new FpForm(FpIdClient.GetDecimalId(), 0, dateTimeProvider, cryptoCompClientProvider, formDef, FormState.NotCompleted, deviceId, loginName, userDetails, userEmail, dateTimeProvider.GetUtcNow());
            // The test, simple and task builders call MakeTitle and then Calc after filling. The
            // retrieve path calls them in the other order, and the shortlist and result-set paths
            // call neither.
            form.FillWithTestData();//auto populate
            form.MakeTitle();
            form.Calc();
            // The state change is stamped with a second GetUtcNow reading, not the creation time
            // given to the constructor, and carries the reason "Test".
            ChangeFormState(form, formState, dateTimeProvider.GetUtcNow(), latitudeWgs84, longitudeWgs84, accuracyMetres, "Test");

            return form;
        }

        /// <summary>
        /// CreateForm, with explicit EarthCoordinate passed in. (Fornerly had an Earth class that wasn't WGS84.)
        /// </summary>
        /// <param name="searchResponse"></param>
        /// <param name="formState"></param>
        /// <param name="loginName"></param>
        /// <param name="userDetails"></param>
        /// <param name="userEmail"></param>
        /// <param name="roleName"></param>
        /// <param name="dateTimeProvider"></param>
        /// <param name="cryptoCompClientProvider"></param>
        /// <param name="deviceId"></param>
        /// <param name="sigUtcDateTime"></param>
        /// <param name="latitudeWgs84"></param>
        /// <param name="longitudeWgs84"></param>
        /// <returns></returns>
        [Obsolete("Deprecated, please use overload which includes accuracyMetres to supply accuracy in metres.")]
        public IFpForm CreateForm(IFpSearchResponse searchResponse, FormState formState, string loginName, string userDetails, string userEmail, string roleName, IFpDateTimeProvider dateTimeProvider, IFpCryptoCompClientProvider cryptoCompClientProvider, string deviceId, IFpDateTime sigUtcDateTime, double latitudeWgs84, double longitudeWgs84)
        {
            // Forwards with an accuracy of 0.0 metres.
            return CreateForm(searchResponse, formState, loginName, userDetails, userEmail, roleName, dateTimeProvider, cryptoCompClientProvider, deviceId, sigUtcDateTime, latitudeWgs84, longitudeWgs84, 0.0);
        }

        /// <summary>
        /// CreateForm, with explicit EarthCoordinate passed in. (Fornerly had an Earth class that wasn't WGS84.)
        /// </summary>
        /// <param name="searchResponse"></param>
        /// <param name="formState"></param>
        /// <param name="loginName"></param>
        /// <param name="userDetails"></param>
        /// <param name="userEmail"></param>
        /// <param name="roleName"></param>
        /// <param name="dateTimeProvider"></param>
        /// <param name="cryptoCompClientProvider"></param>
        /// <param name="deviceId"></param>
        /// <param name="sigUtcDateTime"></param>
        /// <param name="latitudeWgs84"></param>
        /// <param name="longitudeWgs84"></param>
        /// <param name="accuracyMetres"></param>
        /// <returns></returns>
        public IFpForm CreateForm(IFpSearchResponse searchResponse, FormState formState, string loginName, string userDetails, string userEmail, string roleName, IFpDateTimeProvider dateTimeProvider, IFpCryptoCompClientProvider cryptoCompClientProvider, string deviceId, IFpDateTime sigUtcDateTime, double latitudeWgs84, double longitudeWgs84, double accuracyMetres)
        {
            // All three checks raise NullReferenceException, including the one for an empty
            // SearchId, so a caller catching that type sees a missing response and a missing id in
            // the same way.
            if (searchResponse == null)
                throw new NullReferenceException("searchResponse is null");
            if (searchResponse.ResponseContent == null)
                throw new NullReferenceException("searchResponse content is null");
            if (string.IsNullOrEmpty(searchResponse.SearchId))
                throw new NullReferenceException("searchResponse contains no Search Id");

            // ResponseType decides how ResponseContent is read. A shortlist set is cast to a
            // dictionary of shortlists keyed by field name, and a retrieve result is cast to
            // FpRetrieveResult. Content of any other type surfaces as an InvalidCastException
            // inside the chosen builder.
            switch (searchResponse.ResponseType)
            {
                case SearchResponseType.ShortlistSet:
                    return CreateFormFromShortlistSet(searchResponse, formState, loginName, userDetails, userEmail, roleName, dateTimeProvider, cryptoCompClientProvider, deviceId, sigUtcDateTime, latitudeWgs84, longitudeWgs84, accuracyMetres);
                case SearchResponseType.RetrieveResult:
                    // No role name is passed here; the retrieve path takes its roles from the
                    // retrieved result itself.
                    return CreateFormFromRetrieveResult(searchResponse, formState, loginName, userDetails, userEmail, dateTimeProvider, cryptoCompClientProvider, deviceId, sigUtcDateTime, latitudeWgs84, longitudeWgs84, accuracyMetres);
                default:
                    // Any other response type is rejected with a plain Exception before any id is
                    // drawn.
                    throw new Exception("Invalid Search Response Type");
            }
        }

        /// <summary>
        /// CreateForm, with explicit EarthCoordinate passed in. (Fornerly had an Earth class that wasn't WGS84.)
        /// </summary>
        /// <param name="resultSet"></param>
        /// <param name="formState"></param>
        /// <param name="loginName"></param>
        /// <param name="userDetails"></param>
        /// <param name="userEmail"></param>
        /// <param name="dateTimeProvider"></param>
        /// <param name="cryptoCompClientProvider"></param>
        /// <param name="deviceId"></param>
        /// <param name="migUtcDateTime"></param>
        /// <param name="userRole"></param>
        /// <param name="latitudeWgs84"></param>
        /// <param name="longitudeWgs84"></param>
        /// <param name="config"></param>
        /// <returns></returns>
        [Obsolete("Deprecated, please use overload which includes accuracyMetres to supply accuracy in metres.")]
        public IFpForm CreateForm(IFpResultSet resultSet, FormState formState, string loginName, string userDetails, string userEmail, string userRole, IFpDateTimeProvider dateTimeProvider, IFpCryptoCompClientProvider cryptoCompClientProvider, string deviceId, IFpDateTime migUtcDateTime, double latitudeWgs84, double longitudeWgs84, IFpConfig config = null)
        {
            // Forwards with an accuracy of 0.0 metres and passes the optional config on unchanged.
            return CreateForm(resultSet, formState, loginName, userDetails, userEmail, userRole, dateTimeProvider, cryptoCompClientProvider, deviceId, migUtcDateTime, latitudeWgs84, longitudeWgs84, 0.0, config);
        }

        /// <summary>
        /// CreateForm, with explicit EarthCoordinate passed in. (Fornerly had an Earth class that wasn't WGS84.)
        /// </summary>
        /// <param name="resultSet"></param>
        /// <param name="formState"></param>
        /// <param name="loginName"></param>
        /// <param name="userDetails"></param>
        /// <param name="userEmail"></param>
        /// <param name="dateTimeProvider"></param>
        /// <param name="cryptoCompClientProvider"></param>
        /// <param name="deviceId"></param>
        /// <param name="migUtcDateTime"></param>
        /// <param name="userRole"></param>
        /// <param name="latitudeWgs84"></param>
        /// <param name="longitudeWgs84"></param>
        /// <param name="accuracyMetres"></param>
        /// <param name="config"></param>
        /// <returns></returns>
        public IFpForm CreateForm(IFpResultSet resultSet, FormState formState, string loginName, string userDetails, string userEmail, string userRole, IFpDateTimeProvider dateTimeProvider, IFpCryptoCompClientProvider cryptoCompClientProvider, string deviceId, IFpDateTime migUtcDateTime, double latitudeWgs84, double longitudeWgs84, double accuracyMetres, IFpConfig config = null)
        {
            // Properties are checked for null and for emptiness, Records only for emptiness.
            // Either kind of empty result set throws before any form def id is drawn.
            if (resultSet == null)
                throw new NullReferenceException("resultSet is null");
            if (resultSet.Properties == null)
                throw new NullReferenceException("resultSet.Properties is null");
            if (resultSet.Properties.Count == 0)
                throw new Exception("resultSet contains no properties");
            if (resultSet.Records.Count == 0)
                throw new Exception("resultSet contains no records");

            string str = "";
            resultSet.Properties.TryGetValue("Title", out str);
            // TryGetValue sets str to null when a key is missing. sourceApp and description keep
            // their empty defaults only because they are assigned inside the success branch.
            string sourceApp = "";
            if (resultSet.Properties.TryGetValue("SourceApp", out str))
            {
                sourceApp = str;
            }
            string description = "";
            if (resultSet.Properties.TryGetValue("Description", out str))
            {
                description = str;
            }

            // Fallback icon, used when the result set has no FormIconPngBase64 property.
            string formIconPng = "iVBORw0KGgoAAAANSUhEUgAAAIAAAACACAYAAADDPmHLAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAAarSURBVHhe7Z1BiBxFFIYzQw57UNhDBA855LDiggvuIYccchEUAu7BQ0QPEQxECJiDh4g5RMhByCFIhBw8KGwggkIUhQgRclhhBQ0GclBRMKAQQWEDLiSgkDDj96bfxp2d6prZna7p6e7/g0d1db2umqlX3VNd9apmlxBCCCGEEEIIIYQQQgghhBBCCCGEEEIIIYQQQgghhBBCCCGEEKIitDwshW63O4sc4fApZKZ3sho8QH5qtVpfIL9np6pJaQ0Aw+9DVqnAvX6qcvD57xG82G63v8rOVI/SGkCn07mM8Q97tLLQCG7RAJ7waOUoswGs0QD2eLTqPMZ3uePHlaLt4cSpkfGNRzysHKU1ADEdqAE0HDWAhqMG0HDUABqOGkDDUQNoOGoADae0BtDtdn/0w0rD97CJob+yWPUorQG0Wq3P/LDqfMl3+dePxahw5+zudDoXCCsLn/8KweP+lSpJqf4ABhVo4+hVnBdY585f92MhhBBCbAM6USeQX3s9qglAWb8RzHvxokwwxrHMLJOB8r4lqHSPPQVluoTdpBe96NGkYPhPKesoYk6cUdDdTXAAOcjxk4TWaDY8ls3t6zr53CC8MUp+IgcawH0qODmUc43AjBoFvTlkGfk7uzIOencRG8fQT8pOyKoxLRjoNkH0sW/pbvgdN0iu/ZigTj6O6cmqLh1u0INeXBB0DiF/ZleMB/msIZV3c58YXm8pOeVFBcFYb7heoVi+XoSI4fWVBL+rc5eapTL+BmoEI+B1lYSYAUg74mojgf5tZAVZRUbqIBroHvIiRQivp8JxI816MX1wfg/paz3FCOhcRZY4HOjYcX4BOY9EGwPp1gENfg4BWTUl4YwXMQBGWXadIGY05GVXj4L6PLo/Z1eGsfJcXWzF6ygFwcElzs9nyWEw1g8E27pj0bcnykovg3z2ubrYDBU38u/pqFienv0ApJ1ztQHsOmTOVbcFl5tjy80sp0FIO+uqYjNUzFWvo8IgzyuefR8kzZAW/O3n/H1krA4b11t/IYiV62piM9TNIpVzN6umwgi++1POfk8fgLRVVxsL8sn9KSBtwdWmjlJdwqgb2yXkdQ6LGkZ9t91uD3gbY4BjrVbrA4/2Qflvc807Ht0xlLFEGXlPoFco4yOPikmDcc5jhCCk7Xe1sSAr2+8oiJXvalNHUxaG5I0L3OHOtKndseHuXye/Pzy6lakdD2j6yqCi5/NtkUilmAq3cGSBO6iIbeK+IZ8BI/AIXub8qx59COXe4wnwqEfHhnKC+x5RzkXKOepRYVAphS8MIb9gb5vzsTGAQnro5LPXswyROzpZNmX+BJzmbjnhx4VAfnmDOdc9DPGCh2NB2c/6YYivPRQbcMfY0GuhkOdJz74Pzs+5ygCk5U4ebQfy+T7LsR/O/0Mwtbuglrk4NMXgyNMe9sHv7y2MENzSlc9hr29veXRHYOTj5JP3OvkdaVo8uhW7O4oGQ+QOu5J8KtMaxO5SZEcNkuvMrSzmTxj1TGosXjkpCPoBct6cP3MNRZp5+S65+kigb74BucPZpJln0lRvIlm7cQAq/Hk/7IPHsG3i8F4WG4R0M9TnGG2oOxdlzKJno3u2tiFm4DdJ19qBEHaHpADDxDyCbFYw6sRhmA5yErFJpF4HzkKLI6eRoVPZ6BQyyVRbvJ6SQOXHfAIPIMkXpcQ+gwCvpyRQ+dHfXtIPp24E5G+vf9F1CY0mq6Z0YIALXlQQbwRmpGSQvzVEuYSFyKooLRgg6ulDuvXic925ioD8bcBrqt8ESoGKGeqePS6UMcraQOvcnUOSPQ3I2zaTGrpAtVFQKZez6kkL5Vivf+i+AOjYq531/G0TiSjo2MDRNeQ4ctZPR0FvKp1CSpsOpk4m9qdRlPML5TyDjLShI8ayz7SIvo0O9o3je162N+DD93v0LxG3fz+LwrWvtdvtDz06FZTtE9j72zgqL/nSajMclf+JRwuFvGeQFb6HbSyRCzoP0HkO0exg3cC4NtRsfY4o6NggkjaVqCMYdiRXd3SsXzK1foJiDDDuEjJ0kAkdW0egN4M6gmFzp543QyMIrlUQNQDjRlcib4Ce5gzqCLY1p9fVzMz5oGM/F5ozqCMY1paPD90J1RqKXyLqBva1jSSibwb2FHB1UUcwcNRvkLTcfQ1ETcDIuTuTkfa+q4k6g63PZCb/H4xv09GlTReXvjawaWBwmy94CTGj28bTF5HKLSoVQgghhBBCCCGEEEIIIYQQQgghhBBCCCGEEEIIIYQQQgghhBBCTJZdu/4DpKzGWPkeqcgAAAAASUVORK5CYII=";
            // A FormIconPngBase64 property replaces the fallback as it stands. If the property is
            // present but empty, the form def ends up with an empty icon.
            if (resultSet.Properties.TryGetValue("FormIconPngBase64", out str))
            {
                formIconPng = str;
            }

            // The form name comes from the Type property or, failing that, from the record keys.
            // Its initials become the form inits, e.g. "Person Vehicle" gives "PV", and the name
            // is reused as the title and the search name.
            string formName = MakeResultSetFormName(resultSet);
            string formInits = MakeInitsFromName(formName);
            // Sections are made here one per record, numbered from 1 in record order. That
            // numbering must match the section numbers CreateFieldDefs assigns below.
            IFpFormDef formDef = MakeResultSetFormDef(resultSet, FpIdClient.GetDecimalId(), formName, formInits, formName, formName, userRole);///name, inits,title,searchname
            formDef.FormDescription = description;
            // The fallback is applied only when the form def has no icon, so any value already
            // present on the new form def is kept.
            if (string.IsNullOrEmpty(formDef.IconBase64))
            {
                formDef.IconBase64 = formIconPng;
            }
            // The config is consulted per field, so known data defs keep their own type and
            // prompt; with a null config every field becomes a Text field.
            List<IFpFieldDef> fieldDefs = CreateFieldDefs(resultSet, formDef.FormDefId, config);
            // Title field ids are derived from the section layout; with one section per record,
            // the number of records decides which fields feed the title.
            int[] titleFieldDefIds = GetTitleFieldDefIds(formDef, fieldDefs);
            formDef.TitleFieldDefId1 = titleFieldDefIds[0];
            formDef.TitleFieldDefId2 = titleFieldDefIds[1];
            formDef.TitleFieldDefId3 = titleFieldDefIds[2];
            formDef.TitleFieldDefId4 = titleFieldDefIds[3];
            formDef.FieldDefs = fieldDefs;
            // Unlike the test and simple builders, this constructor takes the user's location, the
            // accuracy and the caller's migUtcDateTime, and it passes null in the second position
            // where they pass 0.
            FpForm form = new FpForm(FpIdClient.GetDecimalId(), null, dateTimeProvider, cryptoCompClientProvider, formDef, FormState.NotCompleted, deviceId, loginName, userDetails, userEmail, "Result set", latitudeWgs84, longitudeWgs84, accuracyMetres, migUtcDateTime);
            // SourceApp is stored as a form property and is empty when the result set does not
            // carry one.
            form.SetProp("SourceApp", sourceApp);
            // Populates from the result set with 0 as the second argument; no MakeTitle or Calc
            // call follows on this path.
            form.AutoPopulate(resultSet, 0);
            // The reason recorded is "Result set", and the time is a fresh GetUtcNow reading
            // rather than migUtcDateTime.
            ChangeFormState(form, formState, dateTimeProvider.GetUtcNow(), latitudeWgs84, longitudeWgs84, accuracyMetres, "Result set");

            return form;
        }

        /// <summary>
        /// Create a simple form.
        /// </summary>
        /// <param name="fieldList"></param>
        /// <param name="formName"></param>
        /// <param name="formInits"></param>
        /// <param name="formTitle"></param>
        /// <param name="description"></param>
        /// <param name="protectiveMarking"></param>
        /// <param name="retentionPeriodDays"></param>
        /// <param name="formState"></param>
        /// <param name="loginName"></param>
        /// <param name="userDetails"></param>
        /// <param name="userEmail"></param>
        /// <param name="dateTimeProvider"></param>
        /// <param name="cryptoCompClientProvider"></param>
        /// <param name="deviceId"></param>
        /// <param name="userRoles"></param>
        /// <param name="latitudeWgs84"></param>
        /// <param name="longitudeWgs84"></param>
        /// <param name="targetLatitudeWgs84"></param>
        /// <param name="targetLongitudeWgs84"></param>
        /// <param name="targetAddress"></param>
        /// <param name="formIconPng"></param>
        /// <returns></returns>
        [Obsolete("Deprecated, please use overload which includes accuracyMetres to supply accuracy in metres.")]
        public IFpForm CreateSimpleForm(List<string[]> fieldList, string formName, string formInits, string formTitle, string description, string protectiveMarking, int retentionPeriodDays, FormState formState, string loginName, string userDetails, string userEmail, IFpDateTimeProvider dateTimeProvider, IFpCryptoCompClientProvider cryptoCompClientProvider, string deviceId, string userRoles, double latitudeWgs84, double longitudeWgs84, double targetLatitudeWgs84, double targetLongitudeWgs84, string targetAddress, string formIconPng)
        {
            return CreateSimpleForm(fieldList, formName, formInits, formTitle, description, protectiveMarking, retentionPeriodDays, formState, loginName, userDetails, userEmail, dateTimeProvider, cryptoCompClientProvider, deviceId, userRoles, latitudeWgs84, longitudeWgs84, 0.0, targetLatitudeWgs84, targetLongitudeWgs84, targetAddress, formIconPng);
        }
        
        /// <summary>
        /// Create a simple form.
        /// </summary>
        /// <param name="fieldList"></param>
        /// <param name="formName"></param>
        /// <param name="formInits"></param>
        /// <param name="formTitle"></param>
        /// <param name="description"></param>
        /// <param name="protectiveMarking"></param>
        /// <param name="retentionPeriodDays"></param>
        /// <param name="formState"></param>
        /// <param name="loginName"></param>
        /// <param name="userDetails"></param>
        /// <param name="userEmail"></param>
        /// <param name="dateTimeProvider"></param>
        /// <param name="cryptoCompClientProvider"></param>
        /// <param name="deviceId"></param>
        /// <param name="userRoles"></param>
        /// <param name="latitudeWgs84"></param>
        /// <param name="longitudeWgs84"></param>
        /// <param name="accuracyMetres"></param>
        /// <param name="targetLatitudeWgs84"></param>
        /// <param name="targetLongitudeWgs84"></param>
        /// <param name="targetAddress"></param>
        /// <param name="formIconPng"></param>
        /// <returns></returns>
        public IFpForm CreateSimpleForm(List<string[]> fieldList, string formName, string formInits, string formTitle, string description, string protectiveMarking, int retentionPeriodDays, FormState formState, string loginName, string userDetails, string userEmail, IFpDateTimeProvider dateTimeProvider, IFpCryptoCompClientProvider cryptoCompClientProvider, string deviceId, string userRoles, double latitudeWgs84, double longitudeWgs84, double accuracyMetres, double targetLatitudeWgs84, double targetLongitudeWgs84, string targetAddress, string formIconPng)
        {
            // Simple forms reuse the Test form type and the TEST marking but take name, inits,
            // title, retention, description and icon from the caller. MakeFormDef creates no
            // sections, so the title ids below come out as 1, 2, 3 and 4.
            IFpFormDef formDef = MakeFormDef(FpIdClient.GetDecimalId(), formName, formInits, formTitle, "", userRoles, "TEST", retentionPeriodDays, FormType.Test, description, formIconPng);
            // Each string array must hold at least six entries: 0 alternate name, 1 definition
            // name, 2 prompt, 4 read-only flag and 5 visible flag. Index 3 is read only by
            // MakeListOfListItems.
            List<IFpFieldDef> fieldDefs = CreateFieldDefs(formDef.FormDefId, fieldList);
            // The same arrays are turned into list items, and AutoPopulate fills the new form from
            // them.
            List<IFpListItem> list = MakeListOfListItems(fieldList);
            // With zero sections GetTitleFieldDefIds returns 1, 2, 3 and 4 whatever the number of
            // fields.
            int[] titleFieldDefIds = GetTitleFieldDefIds(formDef, fieldDefs);
            formDef.TitleFieldDefId1 = titleFieldDefIds[0];
            formDef.TitleFieldDefId2 = titleFieldDefIds[1];
            formDef.TitleFieldDefId3 = titleFieldDefIds[2];
            formDef.TitleFieldDefId4 = titleFieldDefIds[3];
            formDef.FieldDefs = fieldDefs;

            // The location given to the constructor is the target's, not the user's. The user's
            // own position and accuracy are recorded only by the state change at the end.
            IFpForm form = new FpForm(FpIdClient.GetDecimalId(), 0, dateTimeProvider, cryptoCompClientProvider, formDef, FormState.NotCompleted, deviceId, loginName, userDetails, userEmail, dateTimeProvider.GetUtcNow(), targetLatitudeWgs84, targetLongitudeWgs84, targetAddress);
            form.AutoPopulate(list);
            form.MakeTitle();
            form.Calc();
            // The reason "Dispatcher" is shared with the task builder.
            ChangeFormState(form, formState, dateTimeProvider.GetUtcNow(), latitudeWgs84, longitudeWgs84, accuracyMetres, "Dispatcher");

            return form;
        }
        
        /// <summary>
        /// Create a simple form from a task, with a form for each sub task.
        /// </summary>
        /// <param name="task"></param>
        /// <param name="formId"></param>
        /// <param name="formState"></param>
        /// <param name="loginName"></param>
        /// <param name="userDetails"></param>
        /// <param name="userEmail"></param>
        /// <param name="dateTimeProvider"></param>
        /// <param name="cryptoCompClientProvider"></param>
        /// <param name="deviceId"></param>
        /// <param name="latitudeWgs84"></param>
        /// <param name="longitudeWgs84"></param>
        /// <param name="accuracyMetres"></param>
        /// <returns></returns>
        public IFpForm CreateSimpleForm(ApiNewTaskDetails task, decimal formId, FormState formState, string loginName, string userDetails, string userEmail, IFpDateTimeProvider dateTimeProvider, IFpCryptoCompClientProvider cryptoCompClientProvider, string deviceId, double latitudeWgs84, double longitudeWgs84, double accuracyMetres) {
            // The task's roles are taken whole as the comma-separated role list. The caller
            // supplies formId, and the same id is used for both the form def and the form.
            string userRoles = task.Roles;
            IFpFormDef formDef = MakeFormDef(formId, task.TaskName, task.TaskInits, task.TaskTitle, "", userRoles, task.ProtectiveMarking, task.RetentionDays, FormType.Test, task.TaskDescription, task.IconPngBase64);///name, inits,title,searchname
            // One section with id 1, named after the task, is created; it matches the section
            // number 1 that CreateFieldDefs gives every task field.
            List<IFpSectionDef> sections = new List<IFpSectionDef>();
            FpSectionDef fpSectionDef = new FpSectionDef(1, task.TaskName);//add main section
            sections.Add(fpSectionDef);
            formDef.Sections = sections;
            // Only entries with RepeatingIndex below 2 get a field def, so further repeats of a
            // field share a def made for an earlier occurrence.
            List<IFpFieldDef> fieldDefs = CreateFieldDefs(formDef.FormDefId, task.Fields);
            // Title ids are all zero on this path instead of being derived from the fields.
            formDef.TitleFieldDefId1 = 0;
            formDef.TitleFieldDefId2 = 0;
            formDef.TitleFieldDefId3 = 0;
            formDef.TitleFieldDefId4 = 0;
            formDef.FieldDefs = fieldDefs;

            // The form's location and address come from the task. The caller's position is used
            // only for the state change and is passed on to sub forms.
            IFpForm form = new FpForm(formId, 0, dateTimeProvider, cryptoCompClientProvider, formDef, FormState.NotCompleted, deviceId, loginName, userDetails, userEmail, dateTimeProvider.GetUtcNow(), task.LatitudeWgs84, task.LongitudeWgs84, task.Address);
            // AutoPopulate receives every task field, including the repeats that were skipped when
            // the defs were made.
            form.AutoPopulate(task.Fields);
            // Walks the populated fields. For each field typed SubForm, it searches all task
            // fields for entries with the same name and the same repeating index.
            for (var i = 0; i < form.Fields.Count; i++)
            {
                IFpField field = form.Fields[i];
                // The type is compared as the exact, case-sensitive description "SubForm".
                if (field.FieldDef.DataDef.FieldTypeDef.FieldTypeDesc == "SubForm")
                {
                    //add sub tasks, this field has a sub form
                    
                    foreach (var f in task.Fields)
                    {
                        // AltFieldName holds the task's FieldName, because CreateFieldDefs passes
                        // FieldName to CreateFieldDef as the alternate name, which is why the two
                        // can be compared. Each matching entry adds a sub form, so repeated name
                        // and index pairs add more than one.
                        if (f.FieldName == field.FieldDef.AltFieldName && f.RepeatingIndex == field.RepeatingIndex)
                        {
                            // Each sub task gets a random id from FpIdServer instead of
                            // FpIdClient. The builder then recurses with the same user, device,
                            // state and position, so the nesting depth follows the task data.
                            decimal subtaskFormId = FpIdServer.GetRandomDecimalId();
                            var subForm = this.CreateSimpleForm(f.SubTask, subtaskFormId, formState, loginName, userDetails, userEmail, dateTimeProvider, cryptoCompClientProvider, deviceId, latitudeWgs84, longitudeWgs84, accuracyMetres);
                            // Sub forms are attached after the parent's AutoPopulate and before
                            // its MakeTitle and Calc, and each has already had its own state
                            // applied by the recursive call.
                            field.SubForms.Add(subForm);
                        }
                    }
                }
            }
            form.MakeTitle();
            form.Calc();
            ChangeFormState(form, formState, dateTimeProvider.GetUtcNow(), latitudeWgs84, longitudeWgs84, accuracyMetres, "Dispatcher");
            return form;
        }

        /// <summary>
        /// Builds a search-assistant form with one RichList field per shortlist, a retention of 1
        /// day and the TEST marking; the connector assignment goes in as the search name.
        /// </summary>
        private IFpForm CreateFormFromShortlistSet(IFpSearchResponse searchResponse, FormState formState, string loginName, string userDetails, string userEmail, string roleNames, IFpDateTimeProvider dateTimeProvider, IFpCryptoCompClientProvider cryptoCompClientProvider, string deviceId, IFpDateTime sigUtcDateTime, double latitudeWgs84, double longitudeWgs84, double accuracyMetres)
        {

            IFpFormDef formDef = MakeFormDef(FpIdClient.GetDecimalId(), "Shortlist", "SLST", "Shortlist", searchResponse.ConnectorAssignment, roleNames, "TEST", 1, FormType.SearchAssistant, "test", "");
            List<IFpFieldDef> fieldDefs = CreateShortlistFieldDefs(searchResponse, formDef.FormDefId);
            formDef.FieldDefs = fieldDefs;
            // Passes an empty string where the result-set path passes "Result set".
            FpForm form = new FpForm(FpIdClient.GetDecimalId(), null, dateTimeProvider, cryptoCompClientProvider, formDef, FormState.NotCompleted, deviceId, loginName, userDetails, userEmail, "", latitudeWgs84, longitudeWgs84, accuracyMetres, sigUtcDateTime);
            // Fills from the search response with both extra arguments set to 0.
            form.AutoPopulate(searchResponse, 0, 0);//auto populate
            // State data is serialized only when present; otherwise an empty string is stored, so
            // the SearchStateData property is set in both cases.
            String searchStateData = "";
            if (searchResponse.StateData != null)
            {
                searchStateData = FpExtensions.SerializeToString(searchResponse.StateData, cryptoCompClientProvider, true);
            }
            form.SetProp(FormPropertyWriteable.SearchStateData, searchStateData);
            form.SetProp(FormPropertyWriteable.SearchId, searchResponse.SearchId);
            // The G29 format writes the decimal id at full precision without trailing zeros, so
            // the text parses back to the same value.
            form.SetProp(FormPropertyWriteable.SearchFormDefId, searchResponse.SearchFormDefId.ToString("G29"));

            // The state change here is stamped with the caller's sigUtcDateTime, not a fresh
            // GetUtcNow reading.
            ChangeFormState(form, formState, sigUtcDateTime, latitudeWgs84, longitudeWgs84, accuracyMetres, "Search result");

            return form;
        }

        private IFpForm CreateFormFromRetrieveResult(IFpSearchResponse searchResponse, FormState formState, string loginName, string userDetails, string userEmail, IFpDateTimeProvider dateTimeProvider, IFpCryptoCompClientProvider cryptoCompClientProvider, string deviceId, IFpDateTime sigUtcDateTime, double latitudeWgs84, double longitudeWgs84, double accuracyMetres)
        {
            // CreateForm has already checked ResponseContent for null, but this cast throws
            // InvalidCastException if the content holds another type.
            FpRetrieveResult retResult = (FpRetrieveResult)searchResponse.ResponseContent;
            // Roles, protective marking, retention, description and icon come from the retrieved
            // result and the response rather than from the caller.
            IFpFormDef formDef = MakeFormDef(FpIdClient.GetDecimalId(), "RetrievedData", "DATA", "Retrieved data", searchResponse.ConnectorAssignment, retResult.UserRoles, retResult.ProtectiveMarking, retResult.RetentionPeriodDays, FormType.SearchResult, retResult.Description, searchResponse.ResponseIconPng);
            // Sections must exist before the field defs are made, because CreateRetrieveFieldDefs
            // looks up each field's section by name in formDef.Sections; without them every field
            // would get section 0.
            AddSectionsToFormDef(formDef, retResult);
            List<IFpFieldDef> fieldDefs = CreateRetrieveFieldDefs(searchResponse, formDef);
            formDef.FieldDefs = fieldDefs;

            // Compared with the other builders, this constructor call takes an extra null argument
            // after formDef.
            FpForm form = new FpForm(FpIdClient.GetDecimalId(), null, dateTimeProvider, cryptoCompClientProvider, formDef, null, FormState.NotCompleted, deviceId, loginName, userDetails, userEmail, "", latitudeWgs84, longitudeWgs84, accuracyMetres, sigUtcDateTime);
            String searchStateData = "";
            if (searchResponse.StateData != null)
            {
                searchStateData = FpExtensions.SerializeToString(searchResponse.StateData, cryptoCompClientProvider, true);
            }
            form.SetProp(FormPropertyWriteable.SearchStateData, searchStateData);
            form.AutoPopulate(searchResponse, 0, 0);//auto populate
            form.SetProp(FormPropertyWriteable.SearchStateData, searchStateData);
            form.SetProp(FormPropertyWriteable.SearchId, searchResponse.SearchId);
            form.SetProp(FormPropertyWriteable.SearchFormDefId, searchResponse.SearchFormDefId.ToString("G29"));
            // Calc runs before MakeTitle here, the reverse of the test, simple and task builders.
            form.Calc();
            form.MakeTitle();

            ChangeFormState(form, formState, sigUtcDateTime, latitudeWgs84, longitudeWgs84, accuracyMetres, "Search result");

            return form;
        }

        /// <summary>
        /// Each key of the shortlist dictionary becomes both data def name and field name, and each
        /// value's ShortlistName becomes the prompt. Field ids run from 1 in enumeration order, and
        /// all fields go in section 0.
        /// </summary>
        private List<IFpFieldDef> CreateShortlistFieldDefs(IFpSearchResponse searchResponse, decimal formDefId)
        {
            Dictionary<string, FpShortlist> result = (Dictionary<string, FpShortlist>)searchResponse.ResponseContent;
            List<IFpFieldDef> fieldDefs = new List<IFpFieldDef>();
            int fieldDefId = 0;
            foreach (var shortlistPair in result)
            {
                fieldDefId++;
                string altFieldName = shortlistPair.Key;
                string prompt = shortlistPair.Value.ShortlistName;
                // Single throws InvalidOperationException unless exactly one configured field type
                // is described as "RichList".
                IFpFieldTypeDef fieldTypeDef = FpConfig.FieldTypeDefs.Single(f => f.FieldTypeDesc == "RichList");
                IFpDataDef dataDef = CreateDataDef(altFieldName, altFieldName, prompt, fieldTypeDef);
                IFpFieldDef fieldDef = CreateFieldDef(altFieldName, dataDef, formDefId, fieldDefId, 0);
                fieldDefs.Add(fieldDef);
            }
            return fieldDefs;
        }

        private List<IFpFieldDef> CreateRetrieveFieldDefs(IFpSearchResponse searchResponse, IFpFormDef formDef)
        {
            // position names the step in progress, so a failure is rethrown with it appended. For
            // example, a null entry value failing at the name read produces the original message
            // followed by ": position=get field name".
            string position = "start";
            List<IFpFieldDef> fieldDefs = new List<IFpFieldDef>();
            try
            {
                position = "get retrieve result";
                FpRetrieveResult result = (FpRetrieveResult)searchResponse.ResponseContent;
                int fieldDefId = 0;
                position = "iterate through retrieved fields";
                // Field ids count from 1 across all retrieved fields, in the enumeration order of
                // RetrievedFields, the same order AddSectionsToFormDef used to number the
                // sections.
                foreach (var retrievedFieldPair in result.RetrievedFields)
                {
                    fieldDefId++;
                    List<IFpListItem> presets = new List<IFpListItem>();
                    position = "get field name";
                    string altFieldName = retrievedFieldPair.Value.LocalFieldName; //field name, e.g. First Name
                    position = "get prompt";
                    string prompt = retrievedFieldPair.Value.LocalFieldPrompt;
                    // A null or empty prompt falls back to the field name.
                    if (string.IsNullOrEmpty(prompt))
                        prompt = altFieldName;
                    position = "get section id";
                    // An empty shortlist name maps to "Search results", the same default
                    // AddSectionsToFormDef uses, so the lookup finds that section; a name with no
                    // section gives 0.
                    int sectionId = GetSectionId(string.IsNullOrEmpty(retrievedFieldPair.Value.ShortlistName) ? "Search results" : retrievedFieldPair.Value.ShortlistName, formDef);
                    // The data type defaults to Text. Each check below compares the same string
                    // with a different enum name, so at most one can match; Boolean becomes YesNo
                    // and Flag becomes FlagList.
                    string dataType = "Text";
                    position = "check if date";
                    if (retrievedFieldPair.Value.DataType == SearchDataType.Date.ToString())
                        dataType = "Date";
                    position = "check if time";
                    if (retrievedFieldPair.Value.DataType == SearchDataType.Time.ToString())
                        dataType = "Time";
                    position = "check if boolean";
                    if (retrievedFieldPair.Value.DataType == SearchDataType.Boolean.ToString())
                        dataType = "YesNo";
                    position = "check if image embedded";
                    if (retrievedFieldPair.Value.DataType == SearchDataType.ImageEmbedded.ToString()) 
                        dataType = "ImageEmbedded";
                    position = "check if flag";
                    // A flag field carries exactly one preset, built from its own raw value, short
                    // text, colour and code, so the flag list holds only the flag that was
                    // retrieved.
                    if (retrievedFieldPair.Value.DataType == SearchDataType.Flag.ToString())
                    {
                        dataType = "FlagList";
                        position = "add flag presets";
                        FpListItem fpListPreset = new FpListItem();
                        fpListPreset.PresetText = retrievedFieldPair.Value.RawValue; //e.g. "gun".
                        fpListPreset.PresetShortText = retrievedFieldPair.Value.PresetShortText; //e.g. "G".
                        fpListPreset.PresetColourHex = retrievedFieldPair.Value.PresetColourHex; //e.g. "#FF0000".
                        fpListPreset.PresetCode = retrievedFieldPair.Value.CodeValue;
                        presets.Add(fpListPreset);
                    }
                    position = "get fieldtypedef";
                    // Throws InvalidOperationException, reported with position "get fieldtypedef",
                    // unless the configured field types hold exactly one entry with this
                    // description.
                    IFpFieldTypeDef fieldTypeDef = FpConfig.FieldTypeDefs.Single(typeDef => typeDef.FieldTypeDesc == dataType);
                    position = "create data def";
                    IFpDataDef dataDef = CreateDataDef(altFieldName, altFieldName, prompt, fieldTypeDef, presets);
                    position = "create field def";
                    IFpFieldDef fieldDef = CreateFieldDef(altFieldName, dataDef, formDef.FormDefId, fieldDefId, sectionId);
                    position = "add field def";
                    fieldDefs.Add(fieldDef);
                }
            }
            catch (NullReferenceException e)
            {
                // A NullReferenceException is rethrown as the same type and any other exception as
                // a plain Exception; each is built from the original message plus the position.
                throw new NullReferenceException(e.Message + ": position=" + position);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message + ": position=" + position);
            }
            return fieldDefs;
        }

        /// <summary>
        /// Adds a section whenever the shortlist name differs from the previous field's, numbering
        /// sections from 1 with the order equal to the id. Fields in shortlists "", "" and
        /// "Vehicles" give section 1 "Search results" and section 2 "Vehicles". A name that returns
        /// after a different one gets a second section of the same name, and GetSectionId matches
        /// the first of them.
        /// </summary>
        private void AddSectionsToFormDef(IFpFormDef formDef, FpRetrieveResult retrieveResult)
        {
            List<IFpSectionDef> sections = new List<IFpSectionDef>();
            // A null or empty retrieve result still ends with an empty section list being
            // assigned, so this method leaves formDef.Sections non-null.
            if (retrieveResult != null
                && retrieveResult.RetrievedFields != null
                && retrieveResult.RetrievedFields.Count > 0)
            {
                string currentSection = "";
                int currentSectionId = 0;
                foreach (var retrievedFieldPair in retrieveResult.RetrievedFields)
                {
                    string section = string.IsNullOrEmpty(retrievedFieldPair.Value.ShortlistName) ? "Search results" : retrievedFieldPair.Value.ShortlistName;
                    if (section != currentSection)
                    {
                        currentSection = section;
                        currentSectionId++;
                        FpSectionDef retSectionDef = new FpSectionDef() { SectionId = currentSectionId, SectionName = currentSection, SectionOrderId = currentSectionId };
                        sections.Add(retSectionDef);
                    }
                }
            }
            formDef.Sections = sections;
        }

        /// <summary>
        /// Returns the id of the first section whose name matches exactly. FirstOrDefault gives 0
        /// when none matches, the same value returned when there are no sections.
        /// </summary>
        private int GetSectionId(string shortlistName, IFpFormDef formDef)
        {
            if (formDef.Sections != null
                && formDef.Sections.Count > 0)
            {
                return formDef.Sections.Where(sec => sec.SectionName == shortlistName)
                    .Select(sec => sec.SectionId)
                    .FirstOrDefault();
            }
            else
                return 0;
        }

        /// <summary>
        /// Uses its own Text field type def, built with fieldTextMaxLength instead of being looked
        /// up in FpConfig. Fields are named Field1, Field2 and so on, each with a matching prompt.
        /// </summary>
        private List<IFpFieldDef> CreateTestFieldDefs(decimal formDefId, int fieldCount, int fieldTextMaxLength)
        {
            List<IFpFieldDef> fieldDefs = new List<IFpFieldDef>();
            FpFieldTypeDef fieldTypeDef = new FpFieldTypeDef("Text", 0, 0, 1, fieldTextMaxLength, true, false, false);
            for (var i = 1; i <= fieldCount; i++)
            {
                int fieldDefId = i;
                String altFieldName = "Field" + i.ToString();
                String prompt = "Prompt for field " + i.ToString();
                IFpDataDef dataDef = CreateDataDef(altFieldName, altFieldName, prompt, fieldTypeDef);
                IFpFieldDef fieldDef = CreateFieldDef(altFieldName, dataDef, formDefId, fieldDefId, 0);
                fieldDefs.Add(fieldDef);
            }
            return fieldDefs;
        }

        /// <summary>
        /// Reads the Type property first. If it is missing, TryGetValue leaves formName null, and
        /// the record keys are joined instead: records "person" and "vehicle" give "person vehicle
        /// " before styling and trimming.
        /// </summary>
        private string MakeResultSetFormName(IFpResultSet resultSet)
        {
            string formName = "";
            if (resultSet.Properties.TryGetValue("Type", out formName))
            {
                formName = FpLib.ApplyStyle(formName, TextStyle.LeadCap);
            }
            // An empty Type value also falls through to the record keys.
            if (string.IsNullOrEmpty(formName))
            {
                foreach (string recordKey in resultSet.Records.Keys)
                {
                    formName += recordKey + " ";
                }
                formName = FpLib.ApplyStyle(formName, TextStyle.LeadCap);
                // Trim runs after styling to drop the trailing space the loop leaves.
                formName = formName.Trim();
            }
            return formName;
        }

        /// <summary>
        /// Takes the upper-cased first character of each word split on spaces only. Repeated spaces
        /// create empty words, which are skipped, so "person  vehicle" gives "PV"; a null or empty
        /// name gives an empty string.
        /// </summary>
        private string MakeInitsFromName(string name)
        {
            string inits = "";
            if (!string.IsNullOrEmpty(name))
            {
                char[] splitter = { ' ' };
                String[] words = name.Split(splitter);
                if (words.Length > 0)
                {
                    foreach (string word in words)
                    {
                        if (!string.IsNullOrEmpty(word))
                        {
                            inits += word.Substring(0, 1).ToUpper();
                        }
                    }
                }
            }
            return inits;
        }

        /// <summary>
        /// Picks four title field ids from the section layout. With 0 or 1 sections it returns 1,
        /// 2, 3, 4 without looking at the fields. With two sections it takes the first two fields
        /// of each, so sections holding ids 1, 2, 3 and 4, 5 give 1, 2, 4, 5. With three it takes
        /// the first field of each plus 0, and with four or more the first field of sections 1 to
        /// 4.
        /// </summary>
        private int[] GetTitleFieldDefIds(IFpFormDef formDef, List<IFpFieldDef> fieldDefs)
        {
            // Sections must not be null; both callers build the form def with a section list.
            int sectionCount = formDef.Sections.Count;
            int[] title1Ids = new int[3];
            int[] title2Ids = new int[3];
            int[] title3Ids = new int[3];
            int[] title4Ids = new int[3];
            switch (sectionCount)
            {
                case 0:
                case 1:
                    return new int[] { 1, 2, 3, 4 };
                case 2:
                    title1Ids = GetFieldDefTitleIdsForSection(fieldDefs, 1);//first part of first title
                    title2Ids = GetFieldDefTitleIdsForSection(fieldDefs, 2);//second part of first title
                    return new int[] { title1Ids[0], title1Ids[1], title2Ids[0], title2Ids[1] };
                case 3:
                    title1Ids = GetFieldDefTitleIdsForSection(fieldDefs, 1);
                    title2Ids = GetFieldDefTitleIdsForSection(fieldDefs, 2);
                    title3Ids = GetFieldDefTitleIdsForSection(fieldDefs, 3);
                    return new int[] { title1Ids[0], title2Ids[0], title3Ids[0], 0 };//just first field from each section
                default:
                    title1Ids = GetFieldDefTitleIdsForSection(fieldDefs, 1);
                    title2Ids = GetFieldDefTitleIdsForSection(fieldDefs, 2);
                    title3Ids = GetFieldDefTitleIdsForSection(fieldDefs, 3);
                    title4Ids = GetFieldDefTitleIdsForSection(fieldDefs, 4);
                    return new int[] { title1Ids[0], title2Ids[0], title3Ids[0], title4Ids[0] };//just first field from each section
            }
        }

        /// <summary>
        /// Collects, in list order, the field def ids that carry this section id and copies at most
        /// four of them into a four-slot array. Unused slots stay 0, so a section with one field
        /// gives its id followed by zeros.
        /// </summary>
        private int[] GetFieldDefTitleIdsForSection(List<IFpFieldDef> fieldDefs, int sectionId)
        {
            int[] tIds = new int[4];
            int[] fieldDefIds = fieldDefs.Where(fd => fd.SectionId == sectionId)
                .Select(fd => fd.FieldDefId)
                .ToArray();
            if (fieldDefIds != null && fieldDefIds.Length > 0)//we have at least ID to map to
            {
                for (int i = 0; i < fieldDefIds.Length; i++)//fill titles ids with up to 4 fields
                {
                    if (i >= 4)
                        break;
                    tIds[i] = fieldDefIds[i];
                }
            }
            return tIds;
        }

        /// <summary>
        /// Like MakeFormDef, but with one section per record, named after the record key and
        /// numbered from 1. It has no protective marking, a retention of 0, no icon or description,
        /// and the SearchResult form type.
        /// </summary>
        private IFpFormDef MakeResultSetFormDef(IFpResultSet resultSet, decimal formDefId, string formName, string formInits, string formTitle, string searchName, string userRole)
        {
            string altName = formName;
            string searchFormStaticText = formTitle;
            List<IFpRoleAllocation> roleAllocations = CreateRoleAllocations(userRole);
            List<IFpSectionDef> sectionDefs = new List<IFpSectionDef>();
            int sectionNumber = 1;
            foreach (KeyValuePair<string, IFpRecord> pair in resultSet.Records)
            {
                sectionDefs.Add(new FpSectionDef(sectionNumber, pair.Key));
                sectionNumber++;
            }
            List<IFpPrintDef> printDefs = new List<IFpPrintDef>();
            List<IFpExportConnectorAssignment> exportConnectorAssignments = new List<IFpExportConnectorAssignment>();
            return new FpFormDef(formDefId, 0, formName, altName, searchName, formInits, "", "", searchFormStaticText, 1, 2, 3, 1000, 0, 0, SyncType.Sync, FormType.SearchResult, PlatformsSupported.All, null, printDefs, roleAllocations, sectionDefs, exportConnectorAssignments);
        }

        /// <summary>
        /// Numbers fields and sections as the config overload does, but every field is Text, with
        /// its Prompt property or its name as the prompt, and the read-only and visibility
        /// properties are not read.
        /// </summary>
        private List<IFpFieldDef> CreateFieldDefs(IFpResultSet resultSet, decimal formDefId)
        {
            List<IFpFieldDef> fieldDefs = new List<IFpFieldDef>();
            int fieldDefId = 0;
            int sectionNumber = 0;
            foreach (KeyValuePair<string, IFpRecord> record in resultSet.Records)
            {
                sectionNumber++;
                foreach (KeyValuePair<string, IFpRecordField> field in record.Value.Fields)
                {
                    fieldDefId++;
                    string prompt;
                    string fieldName = field.Key;
                    if (!field.Value.Properties.TryGetValue("Prompt", out prompt) || string.IsNullOrEmpty(prompt))
                        prompt = fieldName;
                    IFpFieldTypeDef fieldTypeDef = FpConfig.FieldTypeDefs.Single(f => f.FieldTypeDesc == "Text");
                    IFpDataDef dataDef = CreateDataDef(fieldName, fieldName, prompt, fieldTypeDef);
                    IFpFieldDef fieldDef = CreateFieldDef(fieldName, dataDef, formDefId, fieldDefId, sectionNumber);
                    fieldDefs.Add(fieldDef);
                }
            }
            return fieldDefs;
        }

        /// <summary>
        /// Field ids keep counting across records, so they are unique within the form, while
        /// sectionNumber rises by one per record to match MakeResultSetFormDef. Records with 3 and
        /// 2 fields give ids 1 to 3 in section 1 and ids 4 and 5 in section 2.
        /// </summary>
        private List<IFpFieldDef> CreateFieldDefs(IFpResultSet resultSet, decimal formDefId, IFpConfig config)
        {
            List<IFpFieldDef> fieldDefs = new List<IFpFieldDef>();
            int fieldDefId = 0;
            int sectionNumber = 0;
            foreach (KeyValuePair<string, IFpRecord> record in resultSet.Records)
            {
                sectionNumber++;
                foreach (KeyValuePair<string, IFpRecordField> field in record.Value.Fields)
                {
                    fieldDefId++;
                    string prompt;
                    string fieldName = field.Key;
                    // A data def found in the config keeps its type and default prompt, and the
                    // record's Prompt property is then ignored.
                    IFpDataDef dataDef = FindDataDef(fieldName, config);
                    if (dataDef != null)
                    {
                        prompt = dataDef.DefaultPrompt;
                    }
                    else
                    {
                        // The prompt falls back to the field name when the property is missing or
                        // empty.
                        if (!field.Value.Properties.TryGetValue("Prompt", out prompt) || string.IsNullOrEmpty(prompt))
                            prompt = fieldName;
                        IFpFieldTypeDef fieldTypeDef = FpConfig.FieldTypeDefs.Single(f => f.FieldTypeDesc == "Text");
                        dataDef = CreateDataDef(fieldName, fieldName, prompt, fieldTypeDef);//no previews - use incoming data
                    }
                    IFpFieldDef fieldDef = CreateFieldDef(fieldName, dataDef, formDefId, fieldDefId, sectionNumber);
                    string readOnlyStr;
                    // Only a case-insensitive "true" marks the field read-only; any other value
                    // leaves IsReadOnly as CreateFieldDef set it.
                    if (field.Value.Properties.TryGetValue("IsReadOnly", out readOnlyStr) && !string.IsNullOrEmpty(readOnlyStr))
                    {
                        if (readOnlyStr.ToUpper() == "TRUE")
                            fieldDef.IsReadOnly = true;
                    }
                    string invisibleStr;
                    // Visibility is switched off only for a case-insensitive "false"; a missing,
                    // empty or other value keeps the Visible mode CreateFieldDef set.
                    if (field.Value.Properties.TryGetValue("IsVisible", out invisibleStr) && !string.IsNullOrEmpty(invisibleStr))
                    {
                        if (invisibleStr.ToUpper() == "FALSE")
                            fieldDef.Visibility = VisibleMode.Invisible;
                    }
                    fieldDefs.Add(fieldDef);
                }
            }
            return fieldDefs;
        }

        /// <summary>
        /// Reads indexes 0, 1, 2, 4 and 5 of each array, so a shorter array throws
        /// IndexOutOfRangeException and a null flag string throws NullReferenceException on
        /// ToUpper. All fields become Text fields in section 0.
        /// </summary>
        private List<IFpFieldDef> CreateFieldDefs(decimal formDefId, List<string[]> fieldList)
        {
            List<IFpFieldDef> fieldDefs = new List<IFpFieldDef>();
            int fieldDefId = 0;
            int sectionNumber = 0;
            foreach (string[] field in fieldList)
            {
                fieldDefId++;
                string altName = field[0];
                string defName = field[1];
                string prompt = field[2];
                IFpFieldTypeDef fieldTypeDef = FpConfig.FieldTypeDefs.Single(f => f.FieldTypeDesc == "Text");

                IFpDataDef dataDef = CreateDataDef(altName, defName, prompt, fieldTypeDef);
                // defName, not altName, becomes the field's own name here.
                IFpFieldDef fieldDef = CreateFieldDef(defName, dataDef, formDefId, fieldDefId, sectionNumber);
                string readOnlyStr = field[4];
                string invisibleStr = field[5];
                if (readOnlyStr.ToUpper() == "TRUE")
                    fieldDef.IsReadOnly = true;
                if (invisibleStr.ToUpper() == "FALSE")
                    fieldDef.Visibility = VisibleMode.Invisible;
                fieldDefs.Add(fieldDef);
            }
            return fieldDefs;
        }

        /// <summary>
        /// All fields go in section 1, matching the single section the task builder creates. The
        /// field type is matched against the configured descriptions ignoring case, and Single
        /// throws unless exactly one matches.
        /// </summary>
        private List<IFpFieldDef> CreateFieldDefs(decimal formDefId, List<ApiField> fields)
        {
            List<IFpFieldDef> fieldDefs = new List<IFpFieldDef>();
            int fieldDefId = 0;
            int sectionNumber = 1;
            foreach (var fld in fields)
            {
                // Entries with RepeatingIndex 2 or more get no def and do not advance fieldDefId;
                // entries with 0 or 1 each get one.
                if (fld.RepeatingIndex < 2)
                {
                    fieldDefId++;
                    String altName = fld.DictName;
                    String defName = fld.FieldName;
                    String prompt = fld.Prompt;
                    IFpFieldTypeDef fieldTypeDef = FpConfig.FieldTypeDefs.Single(f => f.FieldTypeDesc.ToUpper() == fld.Type.ToUpper());

                    IFpDataDef dataDef = CreateDataDef(altName, defName, prompt, fieldTypeDef);
                    IFpFieldDef fieldDef = CreateFieldDef(defName, dataDef, formDefId, fieldDefId, sectionNumber);
                    fieldDef.IsReadOnly = fld.IsReadOnly;
                    fieldDef.RepeatingMax = fld.RepeatingMax;
                    
                    if (!fld.IsVisible)
                    {
                        fieldDef.Visibility = VisibleMode.Invisible;
                    }
                    fieldDefs.Add(fieldDef);
                }
            }
            return fieldDefs;
        }

        /// <summary>
        /// Searches config.DataDefs in three passes: by ImportFieldName, then AltDefName, then
        /// DefName, each case-insensitive under the current culture. A match in an earlier pass
        /// wins over any later one, and a null config returns null.
        /// </summary>
        private IFpDataDef FindDataDef(string fieldName, IFpConfig config)
        {
            IFpDataDef result = null;
            if (config != null)
            {
                result = config.DataDefs
                    .FirstOrDefault(dd => dd.ImportFieldName.Equals(fieldName, StringComparison.CurrentCultureIgnoreCase));
                if (result == null)
                {
                    result = config.DataDefs
                        .FirstOrDefault(dd => dd.AltDefName.Equals(fieldName, StringComparison.CurrentCultureIgnoreCase));
                }
                if (result == null)
                {
                    result = config.DataDefs
                         .FirstOrDefault(dd => dd.DefName.Equals(fieldName, StringComparison.CurrentCultureIgnoreCase));
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a form def with no sections, print defs or export connector assignments and with
        /// roles from CreateRoleAllocations; icon and description are set after construction.
        /// altName copies formName, and the static search text copies formTitle.
        /// </summary>
        private IFpFormDef MakeFormDef(decimal formDefId, string formName, string formInits, string formTitle, string searchName, string userRoles, string protectiveMarking, int retentionPeriodDays, FormType formType, string description, string formIconPng)
        {
            string altName = formName;
            string searchFormStaticText = formTitle;
            List<IFpRoleAllocation> roleAllocations = CreateRoleAllocations(userRoles);
            List<IFpSectionDef> sectionDefs = new List<IFpSectionDef>();

            List<IFpPrintDef> printDefs = new List<IFpPrintDef>();
            List<IFpExportConnectorAssignment> exportConnectorAssignments = new List<IFpExportConnectorAssignment>();
            return new FpFormDef(formDefId, 0, formName, altName, searchName, formInits, protectiveMarking, "", searchFormStaticText, 1, 2, 3, 1000, 0, retentionPeriodDays, SyncType.Sync, formType, PlatformsSupported.All, null, printDefs, roleAllocations, sectionDefs, exportConnectorAssignments) { IconBase64 = formIconPng, FormDescription = description };
        }

        /// <summary>
        /// Shortcut for a data def with an empty preset list.
        /// </summary>
        private IFpDataDef CreateDataDef(string defName, string altDefName, string prompt, IFpFieldTypeDef fieldTypeDef)
        {
            List<IFpListItem> presets = new List<IFpListItem>();
            return CreateDataDef(defName, altDefName, prompt, fieldTypeDef, presets);
        }

        /// <summary>
        /// Each custom settings template of the field type is turned into a new FpSetting, so the
        /// data def gets its own settings list. The field type is cast to FpFieldTypeDef, which
        /// throws InvalidCastException for any other implementation of the interface.
        /// </summary>
        private IFpDataDef CreateDataDef(string defName, string altDefName, string prompt, IFpFieldTypeDef fieldTypeDef, List<IFpListItem> presets)
        {
            List<IFpSetting> settings = new List<IFpSetting>();
            foreach (var settingsTemplate in fieldTypeDef.CustomSettingsTemplates)
            {
                FpSetting setting = new FpSetting(settingsTemplate);
                settings.Add(setting);
            }
            return new FpDataDef((FpFieldTypeDef)fieldTypeDef, defName, altDefName, 1000, prompt, "", "", 0.0, KeyboardMode.Default, TextStyle.None, "", "", "", false, presets, settings);
        }

        /// <summary>
        /// The field prompt is taken from the data def's DefaultPrompt. fieldDefId is passed twice,
        /// as the id and again in a later position, and the remaining layout values are fixed,
        /// including the Arial fonts and Visible mode.
        /// </summary>
        private IFpFieldDef CreateFieldDef(string altFieldName, IFpDataDef dataDef, decimal formDefId, int fieldDefId, int sectionId)
        {
            return new FpFieldDef(dataDef, altFieldName, dataDef.DefaultPrompt, fieldDefId, formDefId, sectionId, fieldDefId, 0, 0, 0, 0, 1, 1, true, true, false, false, VisibleMode.Visible, 0, 0, 0, 0, 0, PromptAlign.TopLeft, PromptPosition.Left, "Arial", "Arial");
        }

        /// <summary>
        /// Splits on commas only, without trimming, so "Admin, User" gives "Admin" and " User".
        /// Each name gets browse, create, delete, read and update rights, and null or empty input
        /// gives an empty list.
        /// </summary>
        private List<IFpRoleAllocation> CreateRoleAllocations(string userRoles)
        {
            List<IFpRoleAllocation> roleAllocations = new List<IFpRoleAllocation>();
            if (!string.IsNullOrEmpty(userRoles))
            {
                string[] splitRoles = userRoles.Split(new char[] { ',' });
                if (splitRoles.Length == 0)
                    return roleAllocations;
                foreach (var roleName in splitRoles)
                {
                    FpRoleAllocation roleAllocation = new FpRoleAllocation()
                    {
                        RoleName = roleName,
                        CanBrowse = true,
                        CanCreate = true,
                        CanDelete = true,
                        CanRead = true,
                        CanUpdate = true
                    };
                    roleAllocations.Add(roleAllocation);
                }
            }
            return roleAllocations;
        }

        private void ChangeFormState(IFpForm form, FormState formState, IFpDateTime fpDateTime, double latitudeWgs84, double longitudeWgs84, double accuracyMetres, string reason)
        {
            // Maps the requested state onto ChangeState calls, each carrying the same reason,
            // position, accuracy and time.
            switch (formState)
            {
                // FormInvalid, NotCompleted and Archived are each requested directly with a single
                // call.
                case FormState.FormInvalid:
                    form.ChangeState(FormState.FormInvalid, reason, latitudeWgs84, longitudeWgs84, accuracyMetres, fpDateTime);
                    break;
                case FormState.NotCompleted:
                    form.ChangeState(FormState.NotCompleted, reason, latitudeWgs84, longitudeWgs84, accuracyMetres, fpDateTime);
                    break;
                case FormState.Completed:
                    // Completed is reached from NotCompleted, the state a new form is built
                    // with, so the first change records nothing and the second sets Completed.
                    form.ChangeState(FormState.NotCompleted, reason, latitudeWgs84, longitudeWgs84, accuracyMetres, fpDateTime);
                    form.ChangeState(FormState.Completed, reason, latitudeWgs84, longitudeWgs84, accuracyMetres, fpDateTime);
                    break;
                case FormState.Validated:
                    // Validated is reached the same way as Completed, from NotCompleted.
                    form.ChangeState(FormState.NotCompleted, reason, latitudeWgs84, longitudeWgs84, accuracyMetres, fpDateTime);
                    form.ChangeState(FormState.Validated, reason, latitudeWgs84, longitudeWgs84, accuracyMetres, fpDateTime);
                    break;
                case FormState.Archived:
                    form.ChangeState(FormState.Archived, reason, latitudeWgs84, longitudeWgs84, accuracyMetres, fpDateTime);
                    break;
                // Any other state not listed leaves the form in the NotCompleted state it was
                // built with, and no state change is recorded.
                default:
                    break;
            }
        }

        /// <summary>
        /// Makes one list item per field array from indexes 0, 3 and 4, with order ids rising by
        /// 10, so three arrays give 10, 20 and 30.
        /// </summary>
        private List<IFpListItem> MakeListOfListItems(List<string[]> fieldList)
        {
            List<IFpListItem> retList = new List<IFpListItem>();
            int orderId = 0;
            foreach (string[] fld in fieldList)
            {
                orderId += 10;
                FpListItem listItem = new FpListItem(fld[0], fld[3], fld[4], "", 0.0, orderId);
                retList.Add(listItem);
            }
            return retList;
        }

    }
}
