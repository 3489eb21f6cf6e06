/*
 * Lets a ConfirmedServiceResponse hold exactly one of its many response alternatives at a time,
 * for the event-action and event-enrollment alternatives and one acknowledgement query. Each
 * select method stores the given response object in that alternative's field, sets that
 * alternative's flag to true and sets the 85 other flags it names to false. The flags, not the
 * value fields, record which alternative is current, because a select call never clears the value
 * fields of the alternatives it deselects. Each is method just reads one flag back. The flags and
 * value fields are instance state shared with the rest of the partial class, so the last select
 * call made on an instance decides which alternative is marked.
 */
using org.bn;
using org.bn.attributes;
using org.bn.coders;

namespace MMS_ASN1_Model
{
    public partial class ConfirmedServiceResponse : org.bn.coders.IASN1PreparedElement
    {
        /// <summary>
        /// Makes the define-event-action response the current alternative. The value is stored
        /// first and the flags are rewritten afterwards. Every flag but defineEventAction_selected
        /// is set to false, so after this call a flag check picks only this alternative among the
        /// 86 flags touched here. Nothing is returned and nothing is checked, so a repeated call
        /// simply overwrites the stored value.
        /// </summary>
        public void selectDefineEventAction(MMS_ASN1_Model.DefineEventAction_Response val)
        {
            // The value is kept exactly as passed. A null val is accepted and still leads to the
            // flag below being set true, so a caller that tests the flag must still be ready for a
            // null field.
            defineEventAction_ = val;
            // Raising this flag is what marks the alternative. Because this method never lowers
            // defineEventAction_selected again, the true set here survives the clearing lines that
            // follow.
            defineEventAction_selected = true;
            // From here down, each line lowers the flag of another alternative. The order of these
            // lines has no effect, since each touches a different field. The full list is what
            // keeps an older selection from staying true beside the new one. For example, if
            // selectRead had run earlier, read_selected is lowered four lines below.
            status_selected = false;
            getNameList_selected = false;
            identify_selected = false;
            rename_selected = false;
            read_selected = false;
            write_selected = false;
            getVariableAccessAttributes_selected = false;
            defineNamedVariable_selected = false;
            defineScatteredAccess_selected = false;
            getScatteredAccessAttributes_selected = false;
            deleteVariableAccess_selected = false;
            defineNamedVariableList_selected = false;
            getNamedVariableListAttributes_selected = false;
            deleteNamedVariableList_selected = false;
            defineNamedType_selected = false;
            getNamedTypeAttributes_selected = false;
            deleteNamedType_selected = false;
            input_selected = false;
            output_selected = false;
            takeControl_selected = false;
            relinquishControl_selected = false;
            defineSemaphore_selected = false;
            deleteSemaphore_selected = false;
            reportSemaphoreStatus_selected = false;
            reportPoolSemaphoreStatus_selected = false;
            reportSemaphoreEntryStatus_selected = false;
            initiateDownloadSequence_selected = false;
            downloadSegment_selected = false;
            terminateDownloadSequence_selected = false;
            initiateUploadSequence_selected = false;
            uploadSegment_selected = false;
            terminateUploadSequence_selected = false;
            requestDomainDownload_selected = false;
            requestDomainUpload_selected = false;
            loadDomainContent_selected = false;
            storeDomainContent_selected = false;
            deleteDomain_selected = false;
            getDomainAttributes_selected = false;
            createProgramInvocation_selected = false;
            deleteProgramInvocation_selected = false;
            start_selected = false;
            stop_selected = false;
            resume_selected = false;
            reset_selected = false;
            kill_selected = false;
            getProgramInvocationAttributes_selected = false;
            obtainFile_selected = false;
            defineEventCondition_selected = false;
            deleteEventCondition_selected = false;
            getEventConditionAttributes_selected = false;
            reportEventConditionStatus_selected = false;
            alterEventConditionMonitoring_selected = false;
            triggerEvent_selected = false;
            deleteEventAction_selected = false;
            getEventActionAttributes_selected = false;
            reportEventActionStatus_selected = false;
            defineEventEnrollment_selected = false;
            deleteEventEnrollment_selected = false;
            alterEventEnrollment_selected = false;
            reportEventEnrollmentStatus_selected = false;
            getEventEnrollmentAttributes_selected = false;
            acknowledgeEventNotification_selected = false;
            getAlarmSummary_selected = false;
            getAlarmEnrollmentSummary_selected = false;
            readJournal_selected = false;
            writeJournal_selected = false;
            initializeJournal_selected = false;
            reportJournalStatus_selected = false;
            createJournal_selected = false;
            deleteJournal_selected = false;
            getCapabilityList_selected = false;
            fileOpen_selected = false;
            fileRead_selected = false;
            fileClose_selected = false;
            fileRename_selected = false;
            fileDelete_selected = false;
            fileDirectory_selected = false;
            additionalService_selected = false;
            getDataExchangeAttributes_selected = false;
            exchangeData_selected = false;
            defineAccessControlList_selected = false;
            getAccessControlListAttributes_selected = false;
            reportAccessControlledObjects_selected = false;
            deleteAccessControlList_selected = false;
            changeAccessControl_selected = false;
        }

        /// <summary>
        /// Reports whether the delete-event-action alternative is the one currently marked. It is
        /// true only after selectDeleteEventAction has run and no later select method in this file
        /// has lowered it, as selectDefineEventAction does at its own clearing step.
        /// </summary>
        public bool isDeleteEventActionSelected()
        {
            return deleteEventAction_selected;
        }

        /// <summary>
        /// Marks the delete-event-action response as the current alternative. It uses the same
        /// store, raise and clear pattern as the other selectors, and its clearing list skips only
        /// its own flag. Calling it after selectDefineEventAction moves the selection, because the
        /// list includes defineEventAction_selected.
        /// </summary>
        public void selectDeleteEventAction(MMS_ASN1_Model.DeleteEventAction_Response val)
        {
            // The previous content of deleteEventAction_ is replaced without any check. The value
            // field of whichever alternative was selected before is left as it was.
            deleteEventAction_ = val;
            // This flag has to end up true after the clearing block. That holds because
            // deleteEventAction_selected does not appear among the lines below.
            deleteEventAction_selected = true;
            // The clearing block follows. It lowers 85 flags, the same count as every other select
            // method in this file.
            status_selected = false;
            getNameList_selected = false;
            identify_selected = false;
            rename_selected = false;
            read_selected = false;
            write_selected = false;
            getVariableAccessAttributes_selected = false;
            defineNamedVariable_selected = false;
            defineScatteredAccess_selected = false;
            getScatteredAccessAttributes_selected = false;
            deleteVariableAccess_selected = false;
            defineNamedVariableList_selected = false;
            getNamedVariableListAttributes_selected = false;
            deleteNamedVariableList_selected = false;
            defineNamedType_selected = false;
            getNamedTypeAttributes_selected = false;
            deleteNamedType_selected = false;
            input_selected = false;
            output_selected = false;
            takeControl_selected = false;
            relinquishControl_selected = false;
            defineSemaphore_selected = false;
            deleteSemaphore_selected = false;
            reportSemaphoreStatus_selected = false;
            reportPoolSemaphoreStatus_selected = false;
            reportSemaphoreEntryStatus_selected = false;
            initiateDownloadSequence_selected = false;
            downloadSegment_selected = false;
            terminateDownloadSequence_selected = false;
            initiateUploadSequence_selected = false;
            uploadSegment_selected = false;
            terminateUploadSequence_selected = false;
            requestDomainDownload_selected = false;
            requestDomainUpload_selected = false;
            loadDomainContent_selected = false;
            storeDomainContent_selected = false;
            deleteDomain_selected = false;
            getDomainAttributes_selected = false;
            createProgramInvocation_selected = false;
            deleteProgramInvocation_selected = false;
            start_selected = false;
            stop_selected = false;
            resume_selected = false;
            reset_selected = false;
            kill_selected = false;
            getProgramInvocationAttributes_selected = false;
            obtainFile_selected = false;
            defineEventCondition_selected = false;
            deleteEventCondition_selected = false;
            getEventConditionAttributes_selected = false;
            reportEventConditionStatus_selected = false;
            alterEventConditionMonitoring_selected = false;
            triggerEvent_selected = false;
            // Worked trace: after selectDefineEventAction(a) and then selectDeleteEventAction(b),
            // this line turns defineEventAction_selected from true to false. defineEventAction_
            // still holds a, but isDeleteEventActionSelected is now true and only b is marked.
            defineEventAction_selected = false;
            getEventActionAttributes_selected = false;
            reportEventActionStatus_selected = false;
            defineEventEnrollment_selected = false;
            deleteEventEnrollment_selected = false;
            alterEventEnrollment_selected = false;
            reportEventEnrollmentStatus_selected = false;
            getEventEnrollmentAttributes_selected = false;
            acknowledgeEventNotification_selected = false;
            getAlarmSummary_selected = false;
            getAlarmEnrollmentSummary_selected = false;
            readJournal_selected = false;
            writeJournal_selected = false;
            initializeJournal_selected = false;
            reportJournalStatus_selected = false;
            createJournal_selected = false;
            deleteJournal_selected = false;
            getCapabilityList_selected = false;
            fileOpen_selected = false;
            fileRead_selected = false;
            fileClose_selected = false;
            fileRename_selected = false;
            fileDelete_selected = false;
            fileDirectory_selected = false;
            additionalService_selected = false;
            getDataExchangeAttributes_selected = false;
            exchangeData_selected = false;
            defineAccessControlList_selected = false;
            getAccessControlListAttributes_selected = false;
            reportAccessControlledObjects_selected = false;
            deleteAccessControlList_selected = false;
            changeAccessControl_selected = false;
        }

        /// <summary>
        /// Returns the flag for the get-event-action-attributes alternative. It is true only while
        /// selectGetEventActionAttributes is the most recent of the select methods here that touch
        /// it. Any other selector in this file sets it false.
        /// </summary>
        public bool isGetEventActionAttributesSelected()
        {
            return getEventActionAttributes_selected;
        }

        /// <summary>
        /// Selects the get-event-action-attributes response. It stores val, raises its own flag and
        /// lowers the other 85 flags listed. A second call with a different value replaces the
        /// stored value, and the flag stays true.
        /// </summary>
        public void selectGetEventActionAttributes(MMS_ASN1_Model.GetEventActionAttributes_Response val)
        {
            // The stored reference comes straight from the caller. No validation or null check
            // happens before it becomes the marked alternative's value.
            getEventActionAttributes_ = val;
            // The flag is raised before the clearing block. That ordering is safe only because
            // getEventActionAttributes_selected is absent from the block.
            getEventActionAttributes_selected = true;
            status_selected = false;
            getNameList_selected = false;
            identify_selected = false;
            rename_selected = false;
            read_selected = false;
            write_selected = false;
            getVariableAccessAttributes_selected = false;
            defineNamedVariable_selected = false;
            defineScatteredAccess_selected = false;
            getScatteredAccessAttributes_selected = false;
            deleteVariableAccess_selected = false;
            defineNamedVariableList_selected = false;
            getNamedVariableListAttributes_selected = false;
            deleteNamedVariableList_selected = false;
            defineNamedType_selected = false;
            getNamedTypeAttributes_selected = false;
            deleteNamedType_selected = false;
            input_selected = false;
            output_selected = false;
            takeControl_selected = false;
            relinquishControl_selected = false;
            defineSemaphore_selected = false;
            deleteSemaphore_selected = false;
            reportSemaphoreStatus_selected = false;
            reportPoolSemaphoreStatus_selected = false;
            reportSemaphoreEntryStatus_selected = false;
            initiateDownloadSequence_selected = false;
            downloadSegment_selected = false;
            terminateDownloadSequence_selected = false;
            initiateUploadSequence_selected = false;
            uploadSegment_selected = false;
            terminateUploadSequence_selected = false;
            requestDomainDownload_selected = false;
            requestDomainUpload_selected = false;
            loadDomainContent_selected = false;
            storeDomainContent_selected = false;
            deleteDomain_selected = false;
            getDomainAttributes_selected = false;
            createProgramInvocation_selected = false;
            deleteProgramInvocation_selected = false;
            start_selected = false;
            stop_selected = false;
            resume_selected = false;
            reset_selected = false;
            kill_selected = false;
            getProgramInvocationAttributes_selected = false;
            obtainFile_selected = false;
            defineEventCondition_selected = false;
            deleteEventCondition_selected = false;
            getEventConditionAttributes_selected = false;
            reportEventConditionStatus_selected = false;
            alterEventConditionMonitoring_selected = false;
            triggerEvent_selected = false;
            // Both neighbouring event-action flags are lowered here and on the next line. A prior
            // selectDefineEventAction or selectDeleteEventAction therefore stops reporting true
            // once this selector runs.
            defineEventAction_selected = false;
            deleteEventAction_selected = false;
            reportEventActionStatus_selected = false;
            defineEventEnrollment_selected = false;
            deleteEventEnrollment_selected = false;
            alterEventEnrollment_selected = false;
            reportEventEnrollmentStatus_selected = false;
            getEventEnrollmentAttributes_selected = false;
            acknowledgeEventNotification_selected = false;
            getAlarmSummary_selected = false;
            getAlarmEnrollmentSummary_selected = false;
            readJournal_selected = false;
            writeJournal_selected = false;
            initializeJournal_selected = false;
            reportJournalStatus_selected = false;
            createJournal_selected = false;
            deleteJournal_selected = false;
            getCapabilityList_selected = false;
            fileOpen_selected = false;
            fileRead_selected = false;
            fileClose_selected = false;
            fileRename_selected = false;
            fileDelete_selected = false;
            fileDirectory_selected = false;
            additionalService_selected = false;
            getDataExchangeAttributes_selected = false;
            exchangeData_selected = false;
            defineAccessControlList_selected = false;
            getAccessControlListAttributes_selected = false;
            reportAccessControlledObjects_selected = false;
            deleteAccessControlList_selected = false;
            changeAccessControl_selected = false;
        }

        /// <summary>
        /// Returns whether the report-event-action-status alternative is marked. It becomes false
        /// again as soon as any other selector in this file runs, since each one lists
        /// reportEventActionStatus_selected among the flags it clears.
        /// </summary>
        public bool isReportEventActionStatusSelected()
        {
            return reportEventActionStatus_selected;
        }

        /// <summary>
        /// Selects the report-event-action-status response, using the same three steps as the other
        /// selectors. The prior selection's value field is untouched, so only the flags move.
        /// </summary>
        public void selectReportEventActionStatus(MMS_ASN1_Model.ReportEventActionStatus_Response val)
        {
            // The field takes whatever reference is passed, including null. The caller keeps the
            // same reference, so later changes made through it are visible through this field.
            reportEventActionStatus_ = val;
            // This flag stays true through the clearing block below, which lowers 85 flags but not
            // this one.
            reportEventActionStatus_selected = true;
            status_selected = false;
            getNameList_selected = false;
            identify_selected = false;
            rename_selected = false;
            read_selected = false;
            write_selected = false;
            getVariableAccessAttributes_selected = false;
            defineNamedVariable_selected = false;
            defineScatteredAccess_selected = false;
            getScatteredAccessAttributes_selected = false;
            deleteVariableAccess_selected = false;
            defineNamedVariableList_selected = false;
            getNamedVariableListAttributes_selected = false;
            deleteNamedVariableList_selected = false;
            defineNamedType_selected = false;
            getNamedTypeAttributes_selected = false;
            deleteNamedType_selected = false;
            input_selected = false;
            output_selected = false;
            takeControl_selected = false;
            relinquishControl_selected = false;
            defineSemaphore_selected = false;
            deleteSemaphore_selected = false;
            reportSemaphoreStatus_selected = false;
            reportPoolSemaphoreStatus_selected = false;
            reportSemaphoreEntryStatus_selected = false;
            initiateDownloadSequence_selected = false;
            downloadSegment_selected = false;
            terminateDownloadSequence_selected = false;
            initiateUploadSequence_selected = false;
            uploadSegment_selected = false;
            terminateUploadSequence_selected = false;
            requestDomainDownload_selected = false;
            requestDomainUpload_selected = false;
            loadDomainContent_selected = false;
            storeDomainContent_selected = false;
            deleteDomain_selected = false;
            getDomainAttributes_selected = false;
            createProgramInvocation_selected = false;
            deleteProgramInvocation_selected = false;
            start_selected = false;
            stop_selected = false;
            resume_selected = false;
            reset_selected = false;
            kill_selected = false;
            getProgramInvocationAttributes_selected = false;
            obtainFile_selected = false;
            defineEventCondition_selected = false;
            deleteEventCondition_selected = false;
            getEventConditionAttributes_selected = false;
            reportEventConditionStatus_selected = false;
            alterEventConditionMonitoring_selected = false;
            triggerEvent_selected = false;
            // The three other event-action flags are cleared here in sequence: define, delete and
            // get-attributes. After this selector, only reportEventActionStatus_selected remains
            // true among the event-action group.
            defineEventAction_selected = false;
            deleteEventAction_selected = false;
            getEventActionAttributes_selected = false;
            defineEventEnrollment_selected = false;
            deleteEventEnrollment_selected = false;
            alterEventEnrollment_selected = false;
            reportEventEnrollmentStatus_selected = false;
            getEventEnrollmentAttributes_selected = false;
            acknowledgeEventNotification_selected = false;
            getAlarmSummary_selected = false;
            getAlarmEnrollmentSummary_selected = false;
            readJournal_selected = false;
            writeJournal_selected = false;
            initializeJournal_selected = false;
            reportJournalStatus_selected = false;
            createJournal_selected = false;
            deleteJournal_selected = false;
            getCapabilityList_selected = false;
            fileOpen_selected = false;
            fileRead_selected = false;
            fileClose_selected = false;
            fileRename_selected = false;
            fileDelete_selected = false;
            fileDirectory_selected = false;
            additionalService_selected = false;
            getDataExchangeAttributes_selected = false;
            exchangeData_selected = false;
            defineAccessControlList_selected = false;
            getAccessControlListAttributes_selected = false;
            reportAccessControlledObjects_selected = false;
            deleteAccessControlList_selected = false;
            changeAccessControl_selected = false;
        }

        /// <summary>
        /// Returns the define-event-enrollment flag. The flag is the only thing consulted, so the
        /// method can return true while defineEventEnrollment_ is null, if null was what the
        /// selector received.
        /// </summary>
        public bool isDefineEventEnrollmentSelected()
        {
            return defineEventEnrollment_selected;
        }

        /// <summary>
        /// Marks the define-event-enrollment response as the current alternative. It stores the
        /// value, raises the flag and lowers 85 others, so a previous enrollment selection, such as
        /// alterEventEnrollment, is deselected further down.
        /// </summary>
        public void selectDefineEventEnrollment(MMS_ASN1_Model.DefineEventEnrollment_Response val)
        {
            // This assignment does not clear other alternatives' value fields. Code that reads a
            // value must therefore go through the matching is method, not test the field for null.
            defineEventEnrollment_ = val;
            // Setting this before the clearing lines is fine because
            // defineEventEnrollment_selected is not among them. If it were listed there, the
            // method would end with no alternative marked.
            defineEventEnrollment_selected = true;
            status_selected = false;
            getNameList_selected = false;
            identify_selected = false;
            rename_selected = false;
            read_selected = false;
            write_selected = false;
            getVariableAccessAttributes_selected = false;
            defineNamedVariable_selected = false;
            defineScatteredAccess_selected = false;
            getScatteredAccessAttributes_selected = false;
            deleteVariableAccess_selected = false;
            defineNamedVariableList_selected = false;
            getNamedVariableListAttributes_selected = false;
            deleteNamedVariableList_selected = false;
            defineNamedType_selected = false;
            getNamedTypeAttributes_selected = false;
            deleteNamedType_selected = false;
            input_selected = false;
            output_selected = false;
            takeControl_selected = false;
            relinquishControl_selected = false;
            defineSemaphore_selected = false;
            deleteSemaphore_selected = false;
            reportSemaphoreStatus_selected = false;
            reportPoolSemaphoreStatus_selected = false;
            reportSemaphoreEntryStatus_selected = false;
            initiateDownloadSequence_selected = false;
            downloadSegment_selected = false;
            terminateDownloadSequence_selected = false;
            initiateUploadSequence_selected = false;
            uploadSegment_selected = false;
            terminateUploadSequence_selected = false;
            requestDomainDownload_selected = false;
            requestDomainUpload_selected = false;
            loadDomainContent_selected = false;
            storeDomainContent_selected = false;
            deleteDomain_selected = false;
            getDomainAttributes_selected = false;
            createProgramInvocation_selected = false;
            deleteProgramInvocation_selected = false;
            start_selected = false;
            stop_selected = false;
            resume_selected = false;
            reset_selected = false;
            kill_selected = false;
            getProgramInvocationAttributes_selected = false;
            obtainFile_selected = false;
            defineEventCondition_selected = false;
            deleteEventCondition_selected = false;
            getEventConditionAttributes_selected = false;
            reportEventConditionStatus_selected = false;
            alterEventConditionMonitoring_selected = false;
            triggerEvent_selected = false;
            // The event-action flags are lowered so that an earlier action selection cannot remain
            // marked alongside this enrollment selection.
            defineEventAction_selected = false;
            deleteEventAction_selected = false;
            getEventActionAttributes_selected = false;
            reportEventActionStatus_selected = false;
            deleteEventEnrollment_selected = false;
            alterEventEnrollment_selected = false;
            reportEventEnrollmentStatus_selected = false;
            getEventEnrollmentAttributes_selected = false;
            acknowledgeEventNotification_selected = false;
            getAlarmSummary_selected = false;
            getAlarmEnrollmentSummary_selected = false;
            readJournal_selected = false;
            writeJournal_selected = false;
            initializeJournal_selected = false;
            reportJournalStatus_selected = false;
            createJournal_selected = false;
            deleteJournal_selected = false;
            getCapabilityList_selected = false;
            fileOpen_selected = false;
            fileRead_selected = false;
            fileClose_selected = false;
            fileRename_selected = false;
            fileDelete_selected = false;
            fileDirectory_selected = false;
            additionalService_selected = false;
            getDataExchangeAttributes_selected = false;
            exchangeData_selected = false;
            defineAccessControlList_selected = false;
            getAccessControlListAttributes_selected = false;
            reportAccessControlledObjects_selected = false;
            deleteAccessControlList_selected = false;
            changeAccessControl_selected = false;
        }

        /// <summary>
        /// Returns the delete-event-enrollment flag. It is true only while
        /// selectDeleteEventEnrollment is the latest selector in this file to have touched it.
        /// </summary>
        public bool isDeleteEventEnrollmentSelected()
        {
            return deleteEventEnrollment_selected;
        }

        /// <summary>
        /// Selects the delete-event-enrollment response. It follows the same store, raise and clear
        /// order, with a clearing list of 85 flags that leaves out only
        /// deleteEventEnrollment_selected.
        /// </summary>
        public void selectDeleteEventEnrollment(MMS_ASN1_Model.DeleteEventEnrollment_Response val)
        {
            // The value is stored unconditionally. A repeated call replaces the earlier
            // delete-event-enrollment response without touching any flag other than through the
            // lines below.
            deleteEventEnrollment_ = val;
            // This flag remains true at the end because the clearing block below never names it.
            deleteEventEnrollment_selected = true;
            status_selected = false;
            getNameList_selected = false;
            identify_selected = false;
            rename_selected = false;
            read_selected = false;
            write_selected = false;
            getVariableAccessAttributes_selected = false;
            defineNamedVariable_selected = false;
            defineScatteredAccess_selected = false;
            getScatteredAccessAttributes_selected = false;
            deleteVariableAccess_selected = false;
            defineNamedVariableList_selected = false;
            getNamedVariableListAttributes_selected = false;
            deleteNamedVariableList_selected = false;
            defineNamedType_selected = false;
            getNamedTypeAttributes_selected = false;
            deleteNamedType_selected = false;
            input_selected = false;
            output_selected = false;
            takeControl_selected = false;
            relinquishControl_selected = false;
            defineSemaphore_selected = false;
            deleteSemaphore_selected = false;
            reportSemaphoreStatus_selected = false;
            reportPoolSemaphoreStatus_selected = false;
            reportSemaphoreEntryStatus_selected = false;
            initiateDownloadSequence_selected = false;
            downloadSegment_selected = false;
            terminateDownloadSequence_selected = false;
            initiateUploadSequence_selected = false;
            uploadSegment_selected = false;
            terminateUploadSequence_selected = false;
            requestDomainDownload_selected = false;
            requestDomainUpload_selected = false;
            loadDomainContent_selected = false;
            storeDomainContent_selected = false;
            deleteDomain_selected = false;
            getDomainAttributes_selected = false;
            createProgramInvocation_selected = false;
            deleteProgramInvocation_selected = false;
            start_selected = false;
            stop_selected = false;
            resume_selected = false;
            reset_selected = false;
            kill_selected = false;
            getProgramInvocationAttributes_selected = false;
            obtainFile_selected = false;
            defineEventCondition_selected = false;
            deleteEventCondition_selected = false;
            getEventConditionAttributes_selected = false;
            reportEventConditionStatus_selected = false;
            alterEventConditionMonitoring_selected = false;
            triggerEvent_selected = false;
            defineEventAction_selected = false;
            deleteEventAction_selected = false;
            getEventActionAttributes_selected = false;
            reportEventActionStatus_selected = false;
            // Lowers the define-event-enrollment flag. Trace: after selectDefineEventEnrollment(x)
            // and then this method with y, isDefineEventEnrollmentSelected returns false while
            // defineEventEnrollment_ still holds x.
            defineEventEnrollment_selected = false;
            alterEventEnrollment_selected = false;
            reportEventEnrollmentStatus_selected = false;
            getEventEnrollmentAttributes_selected = false;
            acknowledgeEventNotification_selected = false;
            getAlarmSummary_selected = false;
            getAlarmEnrollmentSummary_selected = false;
            readJournal_selected = false;
            writeJournal_selected = false;
            initializeJournal_selected = false;
            reportJournalStatus_selected = false;
            createJournal_selected = false;
            deleteJournal_selected = false;
            getCapabilityList_selected = false;
            fileOpen_selected = false;
            fileRead_selected = false;
            fileClose_selected = false;
            fileRename_selected = false;
            fileDelete_selected = false;
            fileDirectory_selected = false;
            additionalService_selected = false;
            getDataExchangeAttributes_selected = false;
            exchangeData_selected = false;
            defineAccessControlList_selected = false;
            getAccessControlListAttributes_selected = false;
            reportAccessControlledObjects_selected = false;
            deleteAccessControlList_selected = false;
            changeAccessControl_selected = false;
        }

        /// <summary>
        /// Returns the alter-event-enrollment flag. Each other selector in this file lowers it, so
        /// it reflects only the most recent selection.
        /// </summary>
        public bool isAlterEventEnrollmentSelected()
        {
            return alterEventEnrollment_selected;
        }

        /// <summary>
        /// Makes the alter-event-enrollment response current. The value is written, its flag
        /// raised, and 85 other flags lowered, including every other event-enrollment flag set by
        /// the selectors in this file.
        /// </summary>
        public void selectAlterEventEnrollment(MMS_ASN1_Model.AlterEventEnrollment_Response val)
        {
            // The reference is taken as given. Neither null nor a value already stored in another
            // alternative's field is detected.
            alterEventEnrollment_ = val;
            // The flag is raised first and survives because the clearing block omits
            // alterEventEnrollment_selected.
            alterEventEnrollment_selected = true;
            status_selected = false;
            getNameList_selected = false;
            identify_selected = false;
            rename_selected = false;
            read_selected = false;
            write_selected = false;
            getVariableAccessAttributes_selected = false;
            defineNamedVariable_selected = false;
            defineScatteredAccess_selected = false;
            getScatteredAccessAttributes_selected = false;
            deleteVariableAccess_selected = false;
            defineNamedVariableList_selected = false;
            getNamedVariableListAttributes_selected = false;
            deleteNamedVariableList_selected = false;
            defineNamedType_selected = false;
            getNamedTypeAttributes_selected = false;
            deleteNamedType_selected = false;
            input_selected = false;
            output_selected = false;
            takeControl_selected = false;
            relinquishControl_selected = false;
            defineSemaphore_selected = false;
            deleteSemaphore_selected = false;
            reportSemaphoreStatus_selected = false;
            reportPoolSemaphoreStatus_selected = false;
            reportSemaphoreEntryStatus_selected = false;
            initiateDownloadSequence_selected = false;
            downloadSegment_selected = false;
            terminateDownloadSequence_selected = false;
            initiateUploadSequence_selected = false;
            uploadSegment_selected = false;
            terminateUploadSequence_selected = false;
            requestDomainDownload_selected = false;
            requestDomainUpload_selected = false;
            loadDomainContent_selected = false;
            storeDomainContent_selected = false;
            deleteDomain_selected = false;
            getDomainAttributes_selected = false;
            createProgramInvocation_selected = false;
            deleteProgramInvocation_selected = false;
            start_selected = false;
            stop_selected = false;
            resume_selected = false;
            reset_selected = false;
            kill_selected = false;
            getProgramInvocationAttributes_selected = false;
            obtainFile_selected = false;
            defineEventCondition_selected = false;
            deleteEventCondition_selected = false;
            getEventConditionAttributes_selected = false;
            reportEventConditionStatus_selected = false;
            alterEventConditionMonitoring_selected = false;
            triggerEvent_selected = false;
            defineEventAction_selected = false;
            deleteEventAction_selected = false;
            getEventActionAttributes_selected = false;
            reportEventActionStatus_selected = false;
            // The define and delete enrollment flags are lowered here and on the next line, so
            // switching from either of those selectors to this one leaves only the alter flag true
            // in that group.
            defineEventEnrollment_selected = false;
            deleteEventEnrollment_selected = false;
            reportEventEnrollmentStatus_selected = false;
            getEventEnrollmentAttributes_selected = false;
            acknowledgeEventNotification_selected = false;
            getAlarmSummary_selected = false;
            getAlarmEnrollmentSummary_selected = false;
            readJournal_selected = false;
            writeJournal_selected = false;
            initializeJournal_selected = false;
            reportJournalStatus_selected = false;
            createJournal_selected = false;
            deleteJournal_selected = false;
            getCapabilityList_selected = false;
            fileOpen_selected = false;
            fileRead_selected = false;
            fileClose_selected = false;
            fileRename_selected = false;
            fileDelete_selected = false;
            fileDirectory_selected = false;
            additionalService_selected = false;
            getDataExchangeAttributes_selected = false;
            exchangeData_selected = false;
            defineAccessControlList_selected = false;
            getAccessControlListAttributes_selected = false;
            reportAccessControlledObjects_selected = false;
            deleteAccessControlList_selected = false;
            changeAccessControl_selected = false;
        }

        /// <summary>
        /// Returns the report-event-enrollment-status flag, which reads true only until another
        /// selector in this file lowers it.
        /// </summary>
        public bool isReportEventEnrollmentStatusSelected()
        {
            return reportEventEnrollmentStatus_selected;
        }

        /// <summary>
        /// Selects the report-event-enrollment-status response, with the same store, raise and
        /// clear sequence. Only the flags decide which alternative is marked afterwards.
        /// </summary>
        public void selectReportEventEnrollmentStatus(MMS_ASN1_Model.ReportEventEnrollmentStatus_Response val)
        {
            // The stored value is not copied or checked here. The field holds the caller's
            // reference as is.
            reportEventEnrollmentStatus_ = val;
            // This flag is excluded from the 85 cleared below, so it ends the call as true.
            reportEventEnrollmentStatus_selected = true;
            status_selected = false;
            getNameList_selected = false;
            identify_selected = false;
            rename_selected = false;
            read_selected = false;
            write_selected = false;
            getVariableAccessAttributes_selected = false;
            defineNamedVariable_selected = false;
            defineScatteredAccess_selected = false;
            getScatteredAccessAttributes_selected = false;
            deleteVariableAccess_selected = false;
            defineNamedVariableList_selected = false;
            getNamedVariableListAttributes_selected = false;
            deleteNamedVariableList_selected = false;
            defineNamedType_selected = false;
            getNamedTypeAttributes_selected = false;
            deleteNamedType_selected = false;
            input_selected = false;
            output_selected = false;
            takeControl_selected = false;
            relinquishControl_selected = false;
            defineSemaphore_selected = false;
            deleteSemaphore_selected = false;
            reportSemaphoreStatus_selected = false;
            reportPoolSemaphoreStatus_selected = false;
            reportSemaphoreEntryStatus_selected = false;
            initiateDownloadSequence_selected = false;
            downloadSegment_selected = false;
            terminateDownloadSequence_selected = false;
            initiateUploadSequence_selected = false;
            uploadSegment_selected = false;
            terminateUploadSequence_selected = false;
            requestDomainDownload_selected = false;
            requestDomainUpload_selected = false;
            loadDomainContent_selected = false;
            storeDomainContent_selected = false;
            deleteDomain_selected = false;
            getDomainAttributes_selected = false;
            createProgramInvocation_selected = false;
            deleteProgramInvocation_selected = false;
            start_selected = false;
            stop_selected = false;
            resume_selected = false;
            reset_selected = false;
            kill_selected = false;
            getProgramInvocationAttributes_selected = false;
            obtainFile_selected = false;
            defineEventCondition_selected = false;
            deleteEventCondition_selected = false;
            getEventConditionAttributes_selected = false;
            reportEventConditionStatus_selected = false;
            alterEventConditionMonitoring_selected = false;
            triggerEvent_selected = false;
            defineEventAction_selected = false;
            deleteEventAction_selected = false;
            getEventActionAttributes_selected = false;
            reportEventActionStatus_selected = false;
            // The three other enrollment flags set by selectors in this file are lowered in a row
            // here: define, delete and alter.
            defineEventEnrollment_selected = false;
            deleteEventEnrollment_selected = false;
            alterEventEnrollment_selected = false;
            getEventEnrollmentAttributes_selected = false;
            acknowledgeEventNotification_selected = false;
            getAlarmSummary_selected = false;
            getAlarmEnrollmentSummary_selected = false;
            readJournal_selected = false;
            writeJournal_selected = false;
            initializeJournal_selected = false;
            reportJournalStatus_selected = false;
            createJournal_selected = false;
            deleteJournal_selected = false;
            getCapabilityList_selected = false;
            fileOpen_selected = false;
            fileRead_selected = false;
            fileClose_selected = false;
            fileRename_selected = false;
            fileDelete_selected = false;
            fileDirectory_selected = false;
            additionalService_selected = false;
            getDataExchangeAttributes_selected = false;
            exchangeData_selected = false;
            defineAccessControlList_selected = false;
            getAccessControlListAttributes_selected = false;
            reportAccessControlledObjects_selected = false;
            deleteAccessControlList_selected = false;
            changeAccessControl_selected = false;
        }

        /// <summary>
        /// Returns the get-event-enrollment-attributes flag. It is true only if
        /// selectGetEventEnrollmentAttributes ran after every other selector in this file that
        /// clears it.
        /// </summary>
        public bool isGetEventEnrollmentAttributesSelected()
        {
            return getEventEnrollmentAttributes_selected;
        }

        /// <summary>
        /// Marks the get-event-enrollment-attributes response as current. It is the last selector
        /// in this file and follows the same pattern: it stores val, raises its flag and lowers 85
        /// others.
        /// </summary>
        public void selectGetEventEnrollmentAttributes(MMS_ASN1_Model.GetEventEnrollmentAttributes_Response val)
        {
            // The value overwrites any earlier one in this field. Other alternatives' fields keep
            // their previous contents.
            getEventEnrollmentAttributes_ = val;
            // The flag is raised before the clearing block. It stays true because
            // getEventEnrollmentAttributes_selected is not in that block.
            getEventEnrollmentAttributes_selected = true;
            status_selected = false;
            getNameList_selected = false;
            identify_selected = false;
            rename_selected = false;
            read_selected = false;
            write_selected = false;
            getVariableAccessAttributes_selected = false;
            defineNamedVariable_selected = false;
            defineScatteredAccess_selected = false;
            getScatteredAccessAttributes_selected = false;
            deleteVariableAccess_selected = false;
            defineNamedVariableList_selected = false;
            getNamedVariableListAttributes_selected = false;
            deleteNamedVariableList_selected = false;
            defineNamedType_selected = false;
            getNamedTypeAttributes_selected = false;
            deleteNamedType_selected = false;
            input_selected = false;
            output_selected = false;
            takeControl_selected = false;
            relinquishControl_selected = false;
            defineSemaphore_selected = false;
            deleteSemaphore_selected = false;
            reportSemaphoreStatus_selected = false;
            reportPoolSemaphoreStatus_selected = false;
            reportSemaphoreEntryStatus_selected = false;
            initiateDownloadSequence_selected = false;
            downloadSegment_selected = false;
            terminateDownloadSequence_selected = false;
            initiateUploadSequence_selected = false;
            uploadSegment_selected = false;
            terminateUploadSequence_selected = false;
            requestDomainDownload_selected = false;
            requestDomainUpload_selected = false;
            loadDomainContent_selected = false;
            storeDomainContent_selected = false;
            deleteDomain_selected = false;
            getDomainAttributes_selected = false;
            createProgramInvocation_selected = false;
            deleteProgramInvocation_selected = false;
            start_selected = false;
            stop_selected = false;
            resume_selected = false;
            reset_selected = false;
            kill_selected = false;
            getProgramInvocationAttributes_selected = false;
            obtainFile_selected = false;
            defineEventCondition_selected = false;
            deleteEventCondition_selected = false;
            getEventConditionAttributes_selected = false;
            reportEventConditionStatus_selected = false;
            alterEventConditionMonitoring_selected = false;
            triggerEvent_selected = false;
            defineEventAction_selected = false;
            deleteEventAction_selected = false;
            getEventActionAttributes_selected = false;
            reportEventActionStatus_selected = false;
            // The define, delete, alter and report-status enrollment flags are cleared in this
            // run. A prior selection of any of them therefore stops reading true after this call.
            defineEventEnrollment_selected = false;
            deleteEventEnrollment_selected = false;
            alterEventEnrollment_selected = false;
            reportEventEnrollmentStatus_selected = false;
            acknowledgeEventNotification_selected = false;
            getAlarmSummary_selected = false;
            getAlarmEnrollmentSummary_selected = false;
            readJournal_selected = false;
            writeJournal_selected = false;
            initializeJournal_selected = false;
            reportJournalStatus_selected = false;
            createJournal_selected = false;
            deleteJournal_selected = false;
            getCapabilityList_selected = false;
            fileOpen_selected = false;
            fileRead_selected = false;
            fileClose_selected = false;
            fileRename_selected = false;
            fileDelete_selected = false;
            fileDirectory_selected = false;
            additionalService_selected = false;
            getDataExchangeAttributes_selected = false;
            exchangeData_selected = false;
            defineAccessControlList_selected = false;
            getAccessControlListAttributes_selected = false;
            reportAccessControlledObjects_selected = false;
            deleteAccessControlList_selected = false;
            changeAccessControl_selected = false;
        }

        /// <summary>
        /// Reports whether the acknowledge-event-notification alternative is marked. Every selector
        /// in this file sets that flag to false, so after any of them runs this method returns
        /// false.
        /// </summary>
        public bool isAcknowledgeEventNotificationSelected()
        {
            return acknowledgeEventNotification_selected;
        }

    }

}
