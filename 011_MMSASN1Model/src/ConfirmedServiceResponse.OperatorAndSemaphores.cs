/*
 * Keeps the choice state of an MMS confirmed-service response as boolean selection flags paired
 * with value fields, here for the input, output, control and semaphore alternatives plus the check
 * for the download-start alternative. Each selectX method stores its argument in the matching
 * value field, raises that alternative's flag and lowers the flag of every other alternative it
 * names. After one of these calls, the chosen flag is the only one of those named that is still
 * true. Each isXSelected method reads one flag back and never looks at the value field. Lowering a
 * flag leaves the old value in place, so callers must check the flag before trusting a value.
 */
namespace MMS_ASN1_Model
{
    public partial class ConfirmedServiceResponse : org.bn.coders.IASN1PreparedElement
    {
        /// <summary>
        /// Makes the input alternative the current choice. There is no check on val, so a null
        /// argument is stored and the input flag is still raised. The method has no early exit and
        /// cannot fail on its own. Calling it again simply replaces the stored value and repeats
        /// the same flag writes.
        /// </summary>
        public void selectInput(MMS_ASN1_Model.Input_Response val)
        {
            // The value is written before any flag changes. Because every statement after it
            // always runs, the value field and its flag always end up updated together.
            this.input_ = val;
            // Raising this flag is the only thing that marks input_ as live. The field itself has
            // no marker, so a non-null input_ alone does not mean input is the current
            // alternative.
            this.input_selected = true;
            // From here on, every other alternative's flag is lowered, one assignment each. Only
            // the flags change. Fields such as output_ or takeControl_ keep whatever they held, so
            // a later check of their flags, not a null test on the fields, tells whether they are
            // current.
            this.status_selected = false;
            this.getNameList_selected = false;
            this.identify_selected = false;
            this.rename_selected = false;
            this.read_selected = false;
            this.write_selected = false;
            this.getVariableAccessAttributes_selected = false;
            this.defineNamedVariable_selected = false;
            this.defineScatteredAccess_selected = false;
            this.getScatteredAccessAttributes_selected = false;
            this.deleteVariableAccess_selected = false;
            this.defineNamedVariableList_selected = false;
            this.getNamedVariableListAttributes_selected = false;
            this.deleteNamedVariableList_selected = false;
            this.defineNamedType_selected = false;
            this.getNamedTypeAttributes_selected = false;
            this.deleteNamedType_selected = false;
            // Lowering the output flag makes input and output exclusive. For example, after
            // selectOutput(a) and then selectInput(b), isOutputSelected() returns false even
            // though output_ still refers to a.
            this.output_selected = false;
            this.takeControl_selected = false;
            this.relinquishControl_selected = false;
            this.defineSemaphore_selected = false;
            this.deleteSemaphore_selected = false;
            this.reportSemaphoreStatus_selected = false;
            this.reportPoolSemaphoreStatus_selected = false;
            this.reportSemaphoreEntryStatus_selected = false;
            this.initiateDownloadSequence_selected = false;
            this.downloadSegment_selected = false;
            this.terminateDownloadSequence_selected = false;
            this.initiateUploadSequence_selected = false;
            this.uploadSegment_selected = false;
            this.terminateUploadSequence_selected = false;
            this.requestDomainDownload_selected = false;
            this.requestDomainUpload_selected = false;
            this.loadDomainContent_selected = false;
            this.storeDomainContent_selected = false;
            this.deleteDomain_selected = false;
            this.getDomainAttributes_selected = false;
            this.createProgramInvocation_selected = false;
            this.deleteProgramInvocation_selected = false;
            this.start_selected = false;
            this.stop_selected = false;
            this.resume_selected = false;
            this.reset_selected = false;
            this.kill_selected = false;
            this.getProgramInvocationAttributes_selected = false;
            this.obtainFile_selected = false;
            this.defineEventCondition_selected = false;
            this.deleteEventCondition_selected = false;
            this.getEventConditionAttributes_selected = false;
            this.reportEventConditionStatus_selected = false;
            this.alterEventConditionMonitoring_selected = false;
            this.triggerEvent_selected = false;
            this.defineEventAction_selected = false;
            this.deleteEventAction_selected = false;
            this.getEventActionAttributes_selected = false;
            this.reportEventActionStatus_selected = false;
            this.defineEventEnrollment_selected = false;
            this.deleteEventEnrollment_selected = false;
            this.alterEventEnrollment_selected = false;
            this.reportEventEnrollmentStatus_selected = false;
            this.getEventEnrollmentAttributes_selected = false;
            this.acknowledgeEventNotification_selected = false;
            this.getAlarmSummary_selected = false;
            this.getAlarmEnrollmentSummary_selected = false;
            this.readJournal_selected = false;
            this.writeJournal_selected = false;
            this.initializeJournal_selected = false;
            this.reportJournalStatus_selected = false;
            this.createJournal_selected = false;
            this.deleteJournal_selected = false;
            this.getCapabilityList_selected = false;
            this.fileOpen_selected = false;
            this.fileRead_selected = false;
            this.fileClose_selected = false;
            this.fileRename_selected = false;
            this.fileDelete_selected = false;
            this.fileDirectory_selected = false;
            this.additionalService_selected = false;
            this.getDataExchangeAttributes_selected = false;
            this.exchangeData_selected = false;
            this.defineAccessControlList_selected = false;
            this.getAccessControlListAttributes_selected = false;
            this.reportAccessControlledObjects_selected = false;
            this.deleteAccessControlList_selected = false;
            // This is the last flag in the list. If a new alternative is added, its flag must be
            // lowered here and in every other select method, and its own select method must lower
            // all of these. Otherwise two flags could be true at once and a reader would see an
            // ambiguous choice.
            this.changeAccessControl_selected = false;
        }

        /// <summary>
        /// Reports whether output is the current alternative by reading its flag alone. It does not
        /// test output_ for null. The answer stays true only until another select method shown here
        /// runs.
        /// </summary>
        public bool isOutputSelected()
        {
            return this.output_selected;
        }

        /// <summary>
        /// Makes the output alternative current in the same three steps as the input selector:
        /// store the value, raise its own flag, lower the rest. Among these methods it is the only
        /// one that sets output_selected to true.
        /// </summary>
        public void selectOutput(MMS_ASN1_Model.Output_Response val)
        {
            // Any earlier Output_Response held here is overwritten. No flag or other field keeps a
            // reference to the old object.
            this.output_ = val;
            // Once this is true, isOutputSelected() returns true until some other selector runs,
            // even if val was null.
            this.output_selected = true;
            this.status_selected = false;
            this.getNameList_selected = false;
            this.identify_selected = false;
            this.rename_selected = false;
            this.read_selected = false;
            this.write_selected = false;
            this.getVariableAccessAttributes_selected = false;
            this.defineNamedVariable_selected = false;
            this.defineScatteredAccess_selected = false;
            this.getScatteredAccessAttributes_selected = false;
            this.deleteVariableAccess_selected = false;
            this.defineNamedVariableList_selected = false;
            this.getNamedVariableListAttributes_selected = false;
            this.deleteNamedVariableList_selected = false;
            this.defineNamedType_selected = false;
            this.getNamedTypeAttributes_selected = false;
            this.deleteNamedType_selected = false;
            // Input sits in this list where output sat in the input selector's list. Each
            // selector's list names every alternative except the one being chosen, which is what
            // keeps them exclusive.
            this.input_selected = false;
            this.takeControl_selected = false;
            this.relinquishControl_selected = false;
            this.defineSemaphore_selected = false;
            this.deleteSemaphore_selected = false;
            this.reportSemaphoreStatus_selected = false;
            this.reportPoolSemaphoreStatus_selected = false;
            this.reportSemaphoreEntryStatus_selected = false;
            this.initiateDownloadSequence_selected = false;
            this.downloadSegment_selected = false;
            this.terminateDownloadSequence_selected = false;
            this.initiateUploadSequence_selected = false;
            this.uploadSegment_selected = false;
            this.terminateUploadSequence_selected = false;
            this.requestDomainDownload_selected = false;
            this.requestDomainUpload_selected = false;
            this.loadDomainContent_selected = false;
            this.storeDomainContent_selected = false;
            this.deleteDomain_selected = false;
            this.getDomainAttributes_selected = false;
            this.createProgramInvocation_selected = false;
            this.deleteProgramInvocation_selected = false;
            this.start_selected = false;
            this.stop_selected = false;
            this.resume_selected = false;
            this.reset_selected = false;
            this.kill_selected = false;
            this.getProgramInvocationAttributes_selected = false;
            this.obtainFile_selected = false;
            this.defineEventCondition_selected = false;
            this.deleteEventCondition_selected = false;
            this.getEventConditionAttributes_selected = false;
            this.reportEventConditionStatus_selected = false;
            this.alterEventConditionMonitoring_selected = false;
            this.triggerEvent_selected = false;
            this.defineEventAction_selected = false;
            this.deleteEventAction_selected = false;
            this.getEventActionAttributes_selected = false;
            this.reportEventActionStatus_selected = false;
            this.defineEventEnrollment_selected = false;
            this.deleteEventEnrollment_selected = false;
            this.alterEventEnrollment_selected = false;
            this.reportEventEnrollmentStatus_selected = false;
            this.getEventEnrollmentAttributes_selected = false;
            this.acknowledgeEventNotification_selected = false;
            this.getAlarmSummary_selected = false;
            this.getAlarmEnrollmentSummary_selected = false;
            this.readJournal_selected = false;
            this.writeJournal_selected = false;
            this.initializeJournal_selected = false;
            this.reportJournalStatus_selected = false;
            this.createJournal_selected = false;
            this.deleteJournal_selected = false;
            this.getCapabilityList_selected = false;
            this.fileOpen_selected = false;
            this.fileRead_selected = false;
            this.fileClose_selected = false;
            this.fileRename_selected = false;
            this.fileDelete_selected = false;
            this.fileDirectory_selected = false;
            this.additionalService_selected = false;
            this.getDataExchangeAttributes_selected = false;
            this.exchangeData_selected = false;
            this.defineAccessControlList_selected = false;
            this.getAccessControlListAttributes_selected = false;
            this.reportAccessControlledObjects_selected = false;
            this.deleteAccessControlList_selected = false;
            // The order of these lowering assignments does not matter. None of them reads another
            // flag, so only the final set of values counts.
            this.changeAccessControl_selected = false;
        }

        /// <summary>
        /// Reads back the take-control flag without touching takeControl_. It is true only after
        /// selectTakeControl and before any other selector here is called.
        /// </summary>
        public bool isTakeControlSelected()
        {
            return this.takeControl_selected;
        }

        /// <summary>
        /// Makes the take-control alternative current. For example, selectTakeControl(x) followed
        /// by selectRelinquishControl(y) leaves isTakeControlSelected() false and
        /// isRelinquishControlSelected() true, while takeControl_ still holds x.
        /// </summary>
        public void selectTakeControl(MMS_ASN1_Model.TakeControl_Response val)
        {
            // The value is stored as given. No copy is made here and no null check is done, so
            // later changes to the object through another reference are still visible through this
            // field.
            this.takeControl_ = val;
            // This flag, not the non-null state of takeControl_, is what isTakeControlSelected()
            // returns.
            this.takeControl_selected = true;
            this.status_selected = false;
            this.getNameList_selected = false;
            this.identify_selected = false;
            this.rename_selected = false;
            this.read_selected = false;
            this.write_selected = false;
            this.getVariableAccessAttributes_selected = false;
            this.defineNamedVariable_selected = false;
            this.defineScatteredAccess_selected = false;
            this.getScatteredAccessAttributes_selected = false;
            this.deleteVariableAccess_selected = false;
            this.defineNamedVariableList_selected = false;
            this.getNamedVariableListAttributes_selected = false;
            this.deleteNamedVariableList_selected = false;
            this.defineNamedType_selected = false;
            this.getNamedTypeAttributes_selected = false;
            this.deleteNamedType_selected = false;
            this.input_selected = false;
            // The output flag is lowered here so that a response switched from output to
            // take-control does not report both alternatives.
            this.output_selected = false;
            // The relinquish-control flag is lowered, so the two control alternatives can never
            // both read as selected after this call.
            this.relinquishControl_selected = false;
            this.defineSemaphore_selected = false;
            this.deleteSemaphore_selected = false;
            this.reportSemaphoreStatus_selected = false;
            this.reportPoolSemaphoreStatus_selected = false;
            this.reportSemaphoreEntryStatus_selected = false;
            this.initiateDownloadSequence_selected = false;
            this.downloadSegment_selected = false;
            this.terminateDownloadSequence_selected = false;
            this.initiateUploadSequence_selected = false;
            this.uploadSegment_selected = false;
            this.terminateUploadSequence_selected = false;
            this.requestDomainDownload_selected = false;
            this.requestDomainUpload_selected = false;
            this.loadDomainContent_selected = false;
            this.storeDomainContent_selected = false;
            this.deleteDomain_selected = false;
            this.getDomainAttributes_selected = false;
            this.createProgramInvocation_selected = false;
            this.deleteProgramInvocation_selected = false;
            this.start_selected = false;
            this.stop_selected = false;
            this.resume_selected = false;
            this.reset_selected = false;
            this.kill_selected = false;
            this.getProgramInvocationAttributes_selected = false;
            this.obtainFile_selected = false;
            this.defineEventCondition_selected = false;
            this.deleteEventCondition_selected = false;
            this.getEventConditionAttributes_selected = false;
            this.reportEventConditionStatus_selected = false;
            this.alterEventConditionMonitoring_selected = false;
            this.triggerEvent_selected = false;
            this.defineEventAction_selected = false;
            this.deleteEventAction_selected = false;
            this.getEventActionAttributes_selected = false;
            this.reportEventActionStatus_selected = false;
            this.defineEventEnrollment_selected = false;
            this.deleteEventEnrollment_selected = false;
            this.alterEventEnrollment_selected = false;
            this.reportEventEnrollmentStatus_selected = false;
            this.getEventEnrollmentAttributes_selected = false;
            this.acknowledgeEventNotification_selected = false;
            this.getAlarmSummary_selected = false;
            this.getAlarmEnrollmentSummary_selected = false;
            this.readJournal_selected = false;
            this.writeJournal_selected = false;
            this.initializeJournal_selected = false;
            this.reportJournalStatus_selected = false;
            this.createJournal_selected = false;
            this.deleteJournal_selected = false;
            this.getCapabilityList_selected = false;
            this.fileOpen_selected = false;
            this.fileRead_selected = false;
            this.fileClose_selected = false;
            this.fileRename_selected = false;
            this.fileDelete_selected = false;
            this.fileDirectory_selected = false;
            this.additionalService_selected = false;
            this.getDataExchangeAttributes_selected = false;
            this.exchangeData_selected = false;
            this.defineAccessControlList_selected = false;
            this.getAccessControlListAttributes_selected = false;
            this.reportAccessControlledObjects_selected = false;
            this.deleteAccessControlList_selected = false;
            // This is the last lowering step. When the method returns, takeControl_selected is the
            // only one of the flags it names that is true.
            this.changeAccessControl_selected = false;
        }

        /// <summary>
        /// Returns the relinquish-control flag only. A true result says nothing about whether
        /// relinquishControl_ is non-null, because the selector accepts null.
        /// </summary>
        public bool isRelinquishControlSelected()
        {
            return this.relinquishControl_selected;
        }

        /// <summary>
        /// Makes the relinquish-control alternative current, following the same store, raise and
        /// lower pattern as the other selectors. Calling it twice in a row leaves the flags
        /// unchanged and only replaces the stored value.
        /// </summary>
        public void selectRelinquishControl(MMS_ASN1_Model.RelinquishControl_Response val)
        {
            // Overwrites relinquishControl_ even if this alternative was already selected. The
            // latest argument wins.
            this.relinquishControl_ = val;
            // This is raised after the value is stored. Since nothing between the two steps can
            // throw, readers never see the flag set with the old value.
            this.relinquishControl_selected = true;
            this.status_selected = false;
            this.getNameList_selected = false;
            this.identify_selected = false;
            this.rename_selected = false;
            this.read_selected = false;
            this.write_selected = false;
            this.getVariableAccessAttributes_selected = false;
            this.defineNamedVariable_selected = false;
            this.defineScatteredAccess_selected = false;
            this.getScatteredAccessAttributes_selected = false;
            this.deleteVariableAccess_selected = false;
            this.defineNamedVariableList_selected = false;
            this.getNamedVariableListAttributes_selected = false;
            this.deleteNamedVariableList_selected = false;
            this.defineNamedType_selected = false;
            this.getNamedTypeAttributes_selected = false;
            this.deleteNamedType_selected = false;
            this.input_selected = false;
            this.output_selected = false;
            // The take-control flag is lowered. Together with the matching step in
            // selectTakeControl, this makes switching between the two control alternatives
            // symmetric.
            this.takeControl_selected = false;
            this.defineSemaphore_selected = false;
            this.deleteSemaphore_selected = false;
            this.reportSemaphoreStatus_selected = false;
            this.reportPoolSemaphoreStatus_selected = false;
            this.reportSemaphoreEntryStatus_selected = false;
            this.initiateDownloadSequence_selected = false;
            this.downloadSegment_selected = false;
            this.terminateDownloadSequence_selected = false;
            this.initiateUploadSequence_selected = false;
            this.uploadSegment_selected = false;
            this.terminateUploadSequence_selected = false;
            this.requestDomainDownload_selected = false;
            this.requestDomainUpload_selected = false;
            this.loadDomainContent_selected = false;
            this.storeDomainContent_selected = false;
            this.deleteDomain_selected = false;
            this.getDomainAttributes_selected = false;
            this.createProgramInvocation_selected = false;
            this.deleteProgramInvocation_selected = false;
            this.start_selected = false;
            this.stop_selected = false;
            this.resume_selected = false;
            this.reset_selected = false;
            this.kill_selected = false;
            this.getProgramInvocationAttributes_selected = false;
            this.obtainFile_selected = false;
            this.defineEventCondition_selected = false;
            this.deleteEventCondition_selected = false;
            this.getEventConditionAttributes_selected = false;
            this.reportEventConditionStatus_selected = false;
            this.alterEventConditionMonitoring_selected = false;
            this.triggerEvent_selected = false;
            this.defineEventAction_selected = false;
            this.deleteEventAction_selected = false;
            this.getEventActionAttributes_selected = false;
            this.reportEventActionStatus_selected = false;
            this.defineEventEnrollment_selected = false;
            this.deleteEventEnrollment_selected = false;
            this.alterEventEnrollment_selected = false;
            this.reportEventEnrollmentStatus_selected = false;
            this.getEventEnrollmentAttributes_selected = false;
            this.acknowledgeEventNotification_selected = false;
            this.getAlarmSummary_selected = false;
            this.getAlarmEnrollmentSummary_selected = false;
            this.readJournal_selected = false;
            this.writeJournal_selected = false;
            this.initializeJournal_selected = false;
            this.reportJournalStatus_selected = false;
            this.createJournal_selected = false;
            this.deleteJournal_selected = false;
            this.getCapabilityList_selected = false;
            this.fileOpen_selected = false;
            this.fileRead_selected = false;
            this.fileClose_selected = false;
            this.fileRename_selected = false;
            this.fileDelete_selected = false;
            this.fileDirectory_selected = false;
            this.additionalService_selected = false;
            this.getDataExchangeAttributes_selected = false;
            this.exchangeData_selected = false;
            this.defineAccessControlList_selected = false;
            this.getAccessControlListAttributes_selected = false;
            this.reportAccessControlledObjects_selected = false;
            this.deleteAccessControlList_selected = false;
            // After this step, only relinquishControl_selected is true among the flags named here,
            // while every other value field is left untouched.
            this.changeAccessControl_selected = false;
        }

        /// <summary>
        /// Reads the define-semaphore flag. This, and not a check of defineSemaphore_, is how a
        /// caller should decide whether that value is current.
        /// </summary>
        public bool isDefineSemaphoreSelected()
        {
            return this.defineSemaphore_selected;
        }

        /// <summary>
        /// Makes the define-semaphore alternative current. Like its semaphore siblings, it lowers
        /// the other semaphore flags along with every other alternative it names.
        /// </summary>
        public void selectDefineSemaphore(MMS_ASN1_Model.DefineSemaphore_Response val)
        {
            // The previous DefineSemaphore_Response, if any, is replaced. Other alternatives'
            // values stay as they were.
            this.defineSemaphore_ = val;
            // This is the flag read by isDefineSemaphoreSelected(). It remains true until a
            // different selector lowers it.
            this.defineSemaphore_selected = true;
            this.status_selected = false;
            this.getNameList_selected = false;
            this.identify_selected = false;
            this.rename_selected = false;
            this.read_selected = false;
            this.write_selected = false;
            this.getVariableAccessAttributes_selected = false;
            this.defineNamedVariable_selected = false;
            this.defineScatteredAccess_selected = false;
            this.getScatteredAccessAttributes_selected = false;
            this.deleteVariableAccess_selected = false;
            this.defineNamedVariableList_selected = false;
            this.getNamedVariableListAttributes_selected = false;
            this.deleteNamedVariableList_selected = false;
            this.defineNamedType_selected = false;
            this.getNamedTypeAttributes_selected = false;
            this.deleteNamedType_selected = false;
            this.input_selected = false;
            this.output_selected = false;
            this.takeControl_selected = false;
            this.relinquishControl_selected = false;
            // This lowers the delete-semaphore, semaphore-status, pool-status and entry-status
            // flags in turn. Each of those four selectors lowers this define flag in return, so
            // only one semaphore alternative reads as selected after any of these calls.
            this.deleteSemaphore_selected = false;
            this.reportSemaphoreStatus_selected = false;
            this.reportPoolSemaphoreStatus_selected = false;
            this.reportSemaphoreEntryStatus_selected = false;
            this.initiateDownloadSequence_selected = false;
            this.downloadSegment_selected = false;
            this.terminateDownloadSequence_selected = false;
            this.initiateUploadSequence_selected = false;
            this.uploadSegment_selected = false;
            this.terminateUploadSequence_selected = false;
            this.requestDomainDownload_selected = false;
            this.requestDomainUpload_selected = false;
            this.loadDomainContent_selected = false;
            this.storeDomainContent_selected = false;
            this.deleteDomain_selected = false;
            this.getDomainAttributes_selected = false;
            this.createProgramInvocation_selected = false;
            this.deleteProgramInvocation_selected = false;
            this.start_selected = false;
            this.stop_selected = false;
            this.resume_selected = false;
            this.reset_selected = false;
            this.kill_selected = false;
            this.getProgramInvocationAttributes_selected = false;
            this.obtainFile_selected = false;
            this.defineEventCondition_selected = false;
            this.deleteEventCondition_selected = false;
            this.getEventConditionAttributes_selected = false;
            this.reportEventConditionStatus_selected = false;
            this.alterEventConditionMonitoring_selected = false;
            this.triggerEvent_selected = false;
            this.defineEventAction_selected = false;
            this.deleteEventAction_selected = false;
            this.getEventActionAttributes_selected = false;
            this.reportEventActionStatus_selected = false;
            this.defineEventEnrollment_selected = false;
            this.deleteEventEnrollment_selected = false;
            this.alterEventEnrollment_selected = false;
            this.reportEventEnrollmentStatus_selected = false;
            this.getEventEnrollmentAttributes_selected = false;
            this.acknowledgeEventNotification_selected = false;
            this.getAlarmSummary_selected = false;
            this.getAlarmEnrollmentSummary_selected = false;
            this.readJournal_selected = false;
            this.writeJournal_selected = false;
            this.initializeJournal_selected = false;
            this.reportJournalStatus_selected = false;
            this.createJournal_selected = false;
            this.deleteJournal_selected = false;
            this.getCapabilityList_selected = false;
            this.fileOpen_selected = false;
            this.fileRead_selected = false;
            this.fileClose_selected = false;
            this.fileRename_selected = false;
            this.fileDelete_selected = false;
            this.fileDirectory_selected = false;
            this.additionalService_selected = false;
            this.getDataExchangeAttributes_selected = false;
            this.exchangeData_selected = false;
            this.defineAccessControlList_selected = false;
            this.getAccessControlListAttributes_selected = false;
            this.reportAccessControlledObjects_selected = false;
            this.deleteAccessControlList_selected = false;
            // The list ends here. Its contents match the other selectors' lists except for the one
            // swapped-in flag: here define-semaphore is missing and relinquish-control is present.
            this.changeAccessControl_selected = false;
        }

        /// <summary>
        /// Returns the delete-semaphore flag alone. The answer is true only after
        /// selectDeleteSemaphore has run and before any other selector has been called.
        /// </summary>
        public bool isDeleteSemaphoreSelected()
        {
            return this.deleteSemaphore_selected;
        }

        /// <summary>
        /// Makes the delete-semaphore alternative current. It stores val without checks and then
        /// adjusts the flags, so the call always completes even for a null val.
        /// </summary>
        public void selectDeleteSemaphore(MMS_ASN1_Model.DeleteSemaphore_Response val)
        {
            // Replaces any earlier DeleteSemaphore_Response held in this field.
            this.deleteSemaphore_ = val;
            // Once this is raised, isDeleteSemaphoreSelected() returns true.
            this.deleteSemaphore_selected = true;
            this.status_selected = false;
            this.getNameList_selected = false;
            this.identify_selected = false;
            this.rename_selected = false;
            this.read_selected = false;
            this.write_selected = false;
            this.getVariableAccessAttributes_selected = false;
            this.defineNamedVariable_selected = false;
            this.defineScatteredAccess_selected = false;
            this.getScatteredAccessAttributes_selected = false;
            this.deleteVariableAccess_selected = false;
            this.defineNamedVariableList_selected = false;
            this.getNamedVariableListAttributes_selected = false;
            this.deleteNamedVariableList_selected = false;
            this.defineNamedType_selected = false;
            this.getNamedTypeAttributes_selected = false;
            this.deleteNamedType_selected = false;
            this.input_selected = false;
            this.output_selected = false;
            this.takeControl_selected = false;
            this.relinquishControl_selected = false;
            // The define-semaphore flag is lowered. For example, selectDefineSemaphore(d) then
            // selectDeleteSemaphore(e) leaves isDefineSemaphoreSelected() false while
            // defineSemaphore_ still holds d.
            this.defineSemaphore_selected = false;
            this.reportSemaphoreStatus_selected = false;
            this.reportPoolSemaphoreStatus_selected = false;
            this.reportSemaphoreEntryStatus_selected = false;
            this.initiateDownloadSequence_selected = false;
            this.downloadSegment_selected = false;
            this.terminateDownloadSequence_selected = false;
            this.initiateUploadSequence_selected = false;
            this.uploadSegment_selected = false;
            this.terminateUploadSequence_selected = false;
            this.requestDomainDownload_selected = false;
            this.requestDomainUpload_selected = false;
            this.loadDomainContent_selected = false;
            this.storeDomainContent_selected = false;
            this.deleteDomain_selected = false;
            this.getDomainAttributes_selected = false;
            this.createProgramInvocation_selected = false;
            this.deleteProgramInvocation_selected = false;
            this.start_selected = false;
            this.stop_selected = false;
            this.resume_selected = false;
            this.reset_selected = false;
            this.kill_selected = false;
            this.getProgramInvocationAttributes_selected = false;
            this.obtainFile_selected = false;
            this.defineEventCondition_selected = false;
            this.deleteEventCondition_selected = false;
            this.getEventConditionAttributes_selected = false;
            this.reportEventConditionStatus_selected = false;
            this.alterEventConditionMonitoring_selected = false;
            this.triggerEvent_selected = false;
            this.defineEventAction_selected = false;
            this.deleteEventAction_selected = false;
            this.getEventActionAttributes_selected = false;
            this.reportEventActionStatus_selected = false;
            this.defineEventEnrollment_selected = false;
            this.deleteEventEnrollment_selected = false;
            this.alterEventEnrollment_selected = false;
            this.reportEventEnrollmentStatus_selected = false;
            this.getEventEnrollmentAttributes_selected = false;
            this.acknowledgeEventNotification_selected = false;
            this.getAlarmSummary_selected = false;
            this.getAlarmEnrollmentSummary_selected = false;
            this.readJournal_selected = false;
            this.writeJournal_selected = false;
            this.initializeJournal_selected = false;
            this.reportJournalStatus_selected = false;
            this.createJournal_selected = false;
            this.deleteJournal_selected = false;
            this.getCapabilityList_selected = false;
            this.fileOpen_selected = false;
            this.fileRead_selected = false;
            this.fileClose_selected = false;
            this.fileRename_selected = false;
            this.fileDelete_selected = false;
            this.fileDirectory_selected = false;
            this.additionalService_selected = false;
            this.getDataExchangeAttributes_selected = false;
            this.exchangeData_selected = false;
            this.defineAccessControlList_selected = false;
            this.getAccessControlListAttributes_selected = false;
            this.reportAccessControlledObjects_selected = false;
            this.deleteAccessControlList_selected = false;
            // The last lowering step. Its position does not matter, because no statement in this
            // method reads any flag.
            this.changeAccessControl_selected = false;
        }

        /// <summary>
        /// Reads the semaphore-status flag only. It is true only after selectReportSemaphoreStatus
        /// has run and before another selector is called.
        /// </summary>
        public bool isReportSemaphoreStatusSelected()
        {
            return this.reportSemaphoreStatus_selected;
        }

        /// <summary>
        /// Makes the semaphore-status report the current alternative. It uses the same three-step
        /// pattern, so the method's effect is fully described by which value field it writes and
        /// which flag it raises.
        /// </summary>
        public void selectReportSemaphoreStatus(MMS_ASN1_Model.ReportSemaphoreStatus_Response val)
        {
            // The argument is kept as the new reportSemaphoreStatus_. Nothing here validates or
            // copies it.
            this.reportSemaphoreStatus_ = val;
            // Raising this flag is what distinguishes this report alternative from the pool-status
            // and entry-status reports, whose flags are lowered below.
            this.reportSemaphoreStatus_selected = true;
            this.status_selected = false;
            this.getNameList_selected = false;
            this.identify_selected = false;
            this.rename_selected = false;
            this.read_selected = false;
            this.write_selected = false;
            this.getVariableAccessAttributes_selected = false;
            this.defineNamedVariable_selected = false;
            this.defineScatteredAccess_selected = false;
            this.getScatteredAccessAttributes_selected = false;
            this.deleteVariableAccess_selected = false;
            this.defineNamedVariableList_selected = false;
            this.getNamedVariableListAttributes_selected = false;
            this.deleteNamedVariableList_selected = false;
            this.defineNamedType_selected = false;
            this.getNamedTypeAttributes_selected = false;
            this.deleteNamedType_selected = false;
            this.input_selected = false;
            this.output_selected = false;
            this.takeControl_selected = false;
            this.relinquishControl_selected = false;
            this.defineSemaphore_selected = false;
            this.deleteSemaphore_selected = false;
            // The pool-status and entry-status flags are lowered, so the three semaphore report
            // alternatives never read as selected together after this call.
            this.reportPoolSemaphoreStatus_selected = false;
            this.reportSemaphoreEntryStatus_selected = false;
            this.initiateDownloadSequence_selected = false;
            this.downloadSegment_selected = false;
            this.terminateDownloadSequence_selected = false;
            this.initiateUploadSequence_selected = false;
            this.uploadSegment_selected = false;
            this.terminateUploadSequence_selected = false;
            this.requestDomainDownload_selected = false;
            this.requestDomainUpload_selected = false;
            this.loadDomainContent_selected = false;
            this.storeDomainContent_selected = false;
            this.deleteDomain_selected = false;
            this.getDomainAttributes_selected = false;
            this.createProgramInvocation_selected = false;
            this.deleteProgramInvocation_selected = false;
            this.start_selected = false;
            this.stop_selected = false;
            this.resume_selected = false;
            this.reset_selected = false;
            this.kill_selected = false;
            this.getProgramInvocationAttributes_selected = false;
            this.obtainFile_selected = false;
            this.defineEventCondition_selected = false;
            this.deleteEventCondition_selected = false;
            this.getEventConditionAttributes_selected = false;
            this.reportEventConditionStatus_selected = false;
            this.alterEventConditionMonitoring_selected = false;
            this.triggerEvent_selected = false;
            this.defineEventAction_selected = false;
            this.deleteEventAction_selected = false;
            this.getEventActionAttributes_selected = false;
            this.reportEventActionStatus_selected = false;
            this.defineEventEnrollment_selected = false;
            this.deleteEventEnrollment_selected = false;
            this.alterEventEnrollment_selected = false;
            this.reportEventEnrollmentStatus_selected = false;
            this.getEventEnrollmentAttributes_selected = false;
            this.acknowledgeEventNotification_selected = false;
            this.getAlarmSummary_selected = false;
            this.getAlarmEnrollmentSummary_selected = false;
            this.readJournal_selected = false;
            this.writeJournal_selected = false;
            this.initializeJournal_selected = false;
            this.reportJournalStatus_selected = false;
            this.createJournal_selected = false;
            this.deleteJournal_selected = false;
            this.getCapabilityList_selected = false;
            this.fileOpen_selected = false;
            this.fileRead_selected = false;
            this.fileClose_selected = false;
            this.fileRename_selected = false;
            this.fileDelete_selected = false;
            this.fileDirectory_selected = false;
            this.additionalService_selected = false;
            this.getDataExchangeAttributes_selected = false;
            this.exchangeData_selected = false;
            this.defineAccessControlList_selected = false;
            this.getAccessControlListAttributes_selected = false;
            this.reportAccessControlledObjects_selected = false;
            this.deleteAccessControlList_selected = false;
            // When this method returns, reportSemaphoreStatus_selected is the only one of the
            // flags it names that is true.
            this.changeAccessControl_selected = false;
        }

        /// <summary>
        /// Returns the pool-semaphore-status flag. It is true only after
        /// selectReportPoolSemaphoreStatus and before any other selector here is called.
        /// </summary>
        public bool isReportPoolSemaphoreStatusSelected()
        {
            return this.reportPoolSemaphoreStatus_selected;
        }

        /// <summary>
        /// Makes the pool-semaphore-status report current. It stores the value, raises its flag and
        /// lowers the others in the same way as its sibling selectors.
        /// </summary>
        public void selectReportPoolSemaphoreStatus(MMS_ASN1_Model.ReportPoolSemaphoreStatus_Response val)
        {
            // A second call replaces the first value. The flag stays true across both calls,
            // because it is raised again right after.
            this.reportPoolSemaphoreStatus_ = val;
            // This flag decides what isReportPoolSemaphoreStatusSelected() returns, regardless of
            // the content of reportPoolSemaphoreStatus_.
            this.reportPoolSemaphoreStatus_selected = true;
            this.status_selected = false;
            this.getNameList_selected = false;
            this.identify_selected = false;
            this.rename_selected = false;
            this.read_selected = false;
            this.write_selected = false;
            this.getVariableAccessAttributes_selected = false;
            this.defineNamedVariable_selected = false;
            this.defineScatteredAccess_selected = false;
            this.getScatteredAccessAttributes_selected = false;
            this.deleteVariableAccess_selected = false;
            this.defineNamedVariableList_selected = false;
            this.getNamedVariableListAttributes_selected = false;
            this.deleteNamedVariableList_selected = false;
            this.defineNamedType_selected = false;
            this.getNamedTypeAttributes_selected = false;
            this.deleteNamedType_selected = false;
            this.input_selected = false;
            this.output_selected = false;
            this.takeControl_selected = false;
            this.relinquishControl_selected = false;
            this.defineSemaphore_selected = false;
            this.deleteSemaphore_selected = false;
            // The single-semaphore status and entry-status flags are lowered next to each other,
            // keeping the three report alternatives exclusive.
            this.reportSemaphoreStatus_selected = false;
            this.reportSemaphoreEntryStatus_selected = false;
            this.initiateDownloadSequence_selected = false;
            this.downloadSegment_selected = false;
            this.terminateDownloadSequence_selected = false;
            this.initiateUploadSequence_selected = false;
            this.uploadSegment_selected = false;
            this.terminateUploadSequence_selected = false;
            this.requestDomainDownload_selected = false;
            this.requestDomainUpload_selected = false;
            this.loadDomainContent_selected = false;
            this.storeDomainContent_selected = false;
            this.deleteDomain_selected = false;
            this.getDomainAttributes_selected = false;
            this.createProgramInvocation_selected = false;
            this.deleteProgramInvocation_selected = false;
            this.start_selected = false;
            this.stop_selected = false;
            this.resume_selected = false;
            this.reset_selected = false;
            this.kill_selected = false;
            this.getProgramInvocationAttributes_selected = false;
            this.obtainFile_selected = false;
            this.defineEventCondition_selected = false;
            this.deleteEventCondition_selected = false;
            this.getEventConditionAttributes_selected = false;
            this.reportEventConditionStatus_selected = false;
            this.alterEventConditionMonitoring_selected = false;
            this.triggerEvent_selected = false;
            this.defineEventAction_selected = false;
            this.deleteEventAction_selected = false;
            this.getEventActionAttributes_selected = false;
            this.reportEventActionStatus_selected = false;
            this.defineEventEnrollment_selected = false;
            this.deleteEventEnrollment_selected = false;
            this.alterEventEnrollment_selected = false;
            this.reportEventEnrollmentStatus_selected = false;
            this.getEventEnrollmentAttributes_selected = false;
            this.acknowledgeEventNotification_selected = false;
            this.getAlarmSummary_selected = false;
            this.getAlarmEnrollmentSummary_selected = false;
            this.readJournal_selected = false;
            this.writeJournal_selected = false;
            this.initializeJournal_selected = false;
            this.reportJournalStatus_selected = false;
            this.createJournal_selected = false;
            this.deleteJournal_selected = false;
            this.getCapabilityList_selected = false;
            this.fileOpen_selected = false;
            this.fileRead_selected = false;
            this.fileClose_selected = false;
            this.fileRename_selected = false;
            this.fileDelete_selected = false;
            this.fileDirectory_selected = false;
            this.additionalService_selected = false;
            this.getDataExchangeAttributes_selected = false;
            this.exchangeData_selected = false;
            this.defineAccessControlList_selected = false;
            this.getAccessControlListAttributes_selected = false;
            this.reportAccessControlledObjects_selected = false;
            this.deleteAccessControlList_selected = false;
            // This closes the list. Once a selector has lowered a flag, nothing restores it except
            // calling that flag's own selector.
            this.changeAccessControl_selected = false;
        }

        /// <summary>
        /// Reads the semaphore-entry-status flag alone. It does not inspect
        /// reportSemaphoreEntryStatus_.
        /// </summary>
        public bool isReportSemaphoreEntryStatusSelected()
        {
            return this.reportSemaphoreEntryStatus_selected;
        }

        /// <summary>
        /// Makes the semaphore-entry-status report current. This is the last selector of its kind
        /// shown, and it follows the identical pattern of store, raise own flag, lower the rest.
        /// </summary>
        public void selectReportSemaphoreEntryStatus(MMS_ASN1_Model.ReportSemaphoreEntryStatus_Response val)
        {
            // The given Response object is kept as is, and any entry-status value set earlier is
            // dropped from this field.
            this.reportSemaphoreEntryStatus_ = val;
            // From here, isReportSemaphoreEntryStatusSelected() returns true until another
            // selector runs.
            this.reportSemaphoreEntryStatus_selected = true;
            this.status_selected = false;
            this.getNameList_selected = false;
            this.identify_selected = false;
            this.rename_selected = false;
            this.read_selected = false;
            this.write_selected = false;
            this.getVariableAccessAttributes_selected = false;
            this.defineNamedVariable_selected = false;
            this.defineScatteredAccess_selected = false;
            this.getScatteredAccessAttributes_selected = false;
            this.deleteVariableAccess_selected = false;
            this.defineNamedVariableList_selected = false;
            this.getNamedVariableListAttributes_selected = false;
            this.deleteNamedVariableList_selected = false;
            this.defineNamedType_selected = false;
            this.getNamedTypeAttributes_selected = false;
            this.deleteNamedType_selected = false;
            this.input_selected = false;
            this.output_selected = false;
            this.takeControl_selected = false;
            this.relinquishControl_selected = false;
            this.defineSemaphore_selected = false;
            this.deleteSemaphore_selected = false;
            this.reportSemaphoreStatus_selected = false;
            // This is the last of the three semaphore report flags lowered. After this call, none
            // of the sibling semaphore alternatives reads as selected.
            this.reportPoolSemaphoreStatus_selected = false;
            // The download-sequence flags are lowered too. After this call,
            // isInitiateDownloadSequenceSelected() returns false even if that alternative had been
            // chosen before.
            this.initiateDownloadSequence_selected = false;
            this.downloadSegment_selected = false;
            this.terminateDownloadSequence_selected = false;
            this.initiateUploadSequence_selected = false;
            this.uploadSegment_selected = false;
            this.terminateUploadSequence_selected = false;
            this.requestDomainDownload_selected = false;
            this.requestDomainUpload_selected = false;
            this.loadDomainContent_selected = false;
            this.storeDomainContent_selected = false;
            this.deleteDomain_selected = false;
            this.getDomainAttributes_selected = false;
            this.createProgramInvocation_selected = false;
            this.deleteProgramInvocation_selected = false;
            this.start_selected = false;
            this.stop_selected = false;
            this.resume_selected = false;
            this.reset_selected = false;
            this.kill_selected = false;
            this.getProgramInvocationAttributes_selected = false;
            this.obtainFile_selected = false;
            this.defineEventCondition_selected = false;
            this.deleteEventCondition_selected = false;
            this.getEventConditionAttributes_selected = false;
            this.reportEventConditionStatus_selected = false;
            this.alterEventConditionMonitoring_selected = false;
            this.triggerEvent_selected = false;
            this.defineEventAction_selected = false;
            this.deleteEventAction_selected = false;
            this.getEventActionAttributes_selected = false;
            this.reportEventActionStatus_selected = false;
            this.defineEventEnrollment_selected = false;
            this.deleteEventEnrollment_selected = false;
            this.alterEventEnrollment_selected = false;
            this.reportEventEnrollmentStatus_selected = false;
            this.getEventEnrollmentAttributes_selected = false;
            this.acknowledgeEventNotification_selected = false;
            this.getAlarmSummary_selected = false;
            this.getAlarmEnrollmentSummary_selected = false;
            this.readJournal_selected = false;
            this.writeJournal_selected = false;
            this.initializeJournal_selected = false;
            this.reportJournalStatus_selected = false;
            this.createJournal_selected = false;
            this.deleteJournal_selected = false;
            this.getCapabilityList_selected = false;
            this.fileOpen_selected = false;
            this.fileRead_selected = false;
            this.fileClose_selected = false;
            this.fileRename_selected = false;
            this.fileDelete_selected = false;
            this.fileDirectory_selected = false;
            this.additionalService_selected = false;
            this.getDataExchangeAttributes_selected = false;
            this.exchangeData_selected = false;
            this.defineAccessControlList_selected = false;
            this.getAccessControlListAttributes_selected = false;
            this.reportAccessControlledObjects_selected = false;
            this.deleteAccessControlList_selected = false;
            // The final assignment. After it, reportSemaphoreEntryStatus_selected is the only flag
            // of those named here that is true.
            this.changeAccessControl_selected = false;
        }

        /// <summary>
        /// Reports whether starting a download sequence is the current alternative by reading its
        /// flag. Every selector shown here lowers this flag, so any of them turns this result to
        /// false.
        /// </summary>
        public bool isInitiateDownloadSequenceSelected()
        {
            return this.initiateDownloadSequence_selected;
        }
    }
}
