/*
 * Keeps one response alternative chosen at a time: each select method stores its argument in that
 * alternative's field, sets that alternative's _selected flag to true and sets the other flags it
 * lists to false. Among the flags a select method touches, only its own stays true. Each
 * is…Selected method reads one flag back, and that is how later code can tell which stored field
 * counts. The methods share only these fields, so the last select call wins. A value stored by an
 * earlier select stays in its field, but its flag is false afterwards, and no method here checks
 * its argument or throws.
 */
using org.bn;
using org.bn.attributes;
using org.bn.coders;

namespace MMS_ASN1_Model
{
    public partial class ConfirmedServiceResponse : IASN1PreparedElement
	{
		/// <summary>
		/// Makes storeDomainContent the chosen alternative by storing val and moving the selection
		/// flags. For example, after selectDeleteDomain(d) followed by selectStoreDomainContent(s),
		/// isDeleteDomainSelected() returns false while deleteDomain_ still holds d, because this
		/// method resets flags and never touches other value fields.
		/// </summary>
		public void selectStoreDomainContent(StoreDomainContent_Response val)
        {
            // The argument is stored as passed, with no null check. A null argument still leaves
            // storeDomainContent_selected true, so code that trusts the flag and then reads this
            // field will see that null.
            this.storeDomainContent_ = val;
            // Setting this flag before clearing the others is safe only because the list below
            // leaves out storeDomainContent_selected. If that flag were added to the list, the
            // method would end with nothing selected for this alternative.
            this.storeDomainContent_selected = true;
            // Every line from here down sets another alternative's flag to false. If a line were
            // dropped, an earlier selection of that alternative would stay true next to this one,
            // and two is…Selected checks would both answer true.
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
            // The input and output alternatives are cleared in the same pass as the
            // variable-access ones above them. Their order does not matter, since each line writes
            // a separate field and nothing in between reads these flags.
            this.input_selected = false;
            this.output_selected = false;
            this.takeControl_selected = false;
            this.relinquishControl_selected = false;
            this.defineSemaphore_selected = false;
            this.deleteSemaphore_selected = false;
            this.reportSemaphoreStatus_selected = false;
            this.reportPoolSemaphoreStatus_selected = false;
            this.reportSemaphoreEntryStatus_selected = false;
            // The download-sequence and upload-sequence flags are lowered here, so a response that
            // had carried a download segment before this call no longer reports that alternative
            // as chosen.
            this.initiateDownloadSequence_selected = false;
            this.downloadSegment_selected = false;
            this.terminateDownloadSequence_selected = false;
            this.initiateUploadSequence_selected = false;
            this.uploadSegment_selected = false;
            this.terminateUploadSequence_selected = false;
            this.requestDomainDownload_selected = false;
            this.requestDomainUpload_selected = false;
            this.loadDomainContent_selected = false;
            // Clearing deleteDomain_selected and getDomainAttributes_selected here is what makes
            // isDeleteDomainSelected() and isGetDomainAttributesSelected() return false after this
            // call, even if one of them had been selected just before.
            this.deleteDomain_selected = false;
            this.getDomainAttributes_selected = false;
            // The program-invocation flags are reset here: createProgramInvocation,
            // deleteProgramInvocation, start, stop, resume, reset and kill. After this call
            // isStartSelected(), isStopSelected(), isResumeSelected(), isResetSelected() and
            // isKillSelected() all return false.
            this.createProgramInvocation_selected = false;
            this.deleteProgramInvocation_selected = false;
            this.start_selected = false;
            this.stop_selected = false;
            this.resume_selected = false;
            this.reset_selected = false;
            this.kill_selected = false;
            this.getProgramInvocationAttributes_selected = false;
            this.obtainFile_selected = false;
            // The event condition, action and enrollment flags, and the alarm summary flags, are
            // all lowered in this run of lines. None of them depends on another.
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
            // The journal flags are cleared next, and then the capability-list flag. The stored
            // journal values themselves are left in place.
            this.readJournal_selected = false;
            this.writeJournal_selected = false;
            this.initializeJournal_selected = false;
            this.reportJournalStatus_selected = false;
            this.createJournal_selected = false;
            this.deleteJournal_selected = false;
            this.getCapabilityList_selected = false;
            // The file-service flags are lowered here. A later check such as "is fileRead chosen"
            // on this object answers false after this call.
            this.fileOpen_selected = false;
            this.fileRead_selected = false;
            this.fileClose_selected = false;
            this.fileRename_selected = false;
            this.fileDelete_selected = false;
            this.fileDirectory_selected = false;
            this.additionalService_selected = false;
            this.getDataExchangeAttributes_selected = false;
            this.exchangeData_selected = false;
            // The access-control flags close the list. Once this line and the ones after it have
            // run, storeDomainContent_selected is the only one of the listed flags still set.
            this.defineAccessControlList_selected = false;
            this.getAccessControlListAttributes_selected = false;
            this.reportAccessControlledObjects_selected = false;
            this.deleteAccessControlList_selected = false;
            this.changeAccessControl_selected = false;
        }

        /// <summary>
        /// Returns the deleteDomain_selected flag as it stands. selectDeleteDomain sets it to true,
        /// and each of the other select methods in this file sets it to false, so after
        /// selectStart(x) this returns false. A true result does not by itself mean deleteDomain_
        /// is non-null, since selectDeleteDomain accepts null.
        /// </summary>
        public bool isDeleteDomainSelected()
        {
            return this.deleteDomain_selected;
        }

        /// <summary>
        /// Makes deleteDomain the chosen alternative. Calling it twice just replaces deleteDomain_
        /// with the newer argument and leaves the same flag state. Calling it after any other
        /// select in this file turns that earlier alternative's is…Selected answer to false.
        /// </summary>
        public void selectDeleteDomain(DeleteDomain_Response val)
        {
            // The argument goes into deleteDomain_ unchecked, and any earlier value in that field
            // is overwritten.
            this.deleteDomain_ = val;
            // Only this flag is raised. The lines after it clear the others, so the method ends
            // with this alternative as the only true flag among those it lists.
            this.deleteDomain_selected = true;
            // The reset starts with status and runs through the variable, named-type, semaphore
            // and sequence alternatives. Each line is independent of the others, so the order in
            // which they are written carries no meaning.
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
            // storeDomainContent_selected is cleared here. A response that had been set up by
            // selectStoreDomainContent therefore flips to deleteDomain, while storeDomainContent_
            // keeps its old value unread.
            this.storeDomainContent_selected = false;
            // getDomainAttributes and the program-invocation flags that follow it are cleared the
            // same way. This keeps deleteDomain from coexisting with any neighbouring domain or
            // invocation choice.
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
            this.changeAccessControl_selected = false;
        }

        /// <summary>
        /// Reads getDomainAttributes_selected. It is true right after selectGetDomainAttributes and
        /// false after any other select method in this file, each of which sets it to false.
        /// </summary>
        public bool isGetDomainAttributesSelected()
        {
            return this.getDomainAttributes_selected;
        }

        /// <summary>
        /// Makes getDomainAttributes the chosen alternative. The flag pattern is the same as in the
        /// other select methods: own flag true, listed others false, and value fields of other
        /// alternatives left untouched.
        /// </summary>
        public void selectGetDomainAttributes(GetDomainAttributes_Response val)
        {
            // val is stored with no validation, so a null argument results in a selected
            // alternative with a null value.
            this.getDomainAttributes_ = val;
            // The order within this method matters only in one respect: this flag must not appear
            // in the clearing list below, or the method would end with nothing selected.
            this.getDomainAttributes_selected = true;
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
            // storeDomainContent_selected and deleteDomain_selected are cleared. For example,
            // selectDeleteDomain(d) then selectGetDomainAttributes(g) leaves
            // isDeleteDomainSelected() false and isGetDomainAttributesSelected() true.
            this.deleteDomain_selected = false;
            // The program-invocation flags are cleared here too. Calling selectStart and then this
            // method makes isStartSelected() return false.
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
            this.changeAccessControl_selected = false;
        }

        /// <summary>
        /// Returns createProgramInvocation_selected. Only selectCreateProgramInvocation sets it to
        /// true here, and each other select method shown in this file resets it to false.
        /// </summary>
        public bool isCreateProgramInvocationSelected()
        {
            return this.createProgramInvocation_selected;
        }

        /// <summary>
        /// Makes createProgramInvocation the chosen alternative by storing val and moving the
        /// selection flags. The last select call on the object decides which alternative is chosen,
        /// whatever the earlier calls were.
        /// </summary>
        public void selectCreateProgramInvocation(CreateProgramInvocation_Response val)
        {
            // The field is overwritten with no check on val. Any prior createProgramInvocation_
            // value is lost, and a null argument is kept as is.
            this.createProgramInvocation_ = val;
            // Raised before the clearing lines, and safe because createProgramInvocation_selected
            // does not appear among them.
            this.createProgramInvocation_selected = true;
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
            // The domain flags from the previous methods are cleared here.
            // selectGetDomainAttributes followed by this call leaves
            // isGetDomainAttributesSelected() false.
            this.getDomainAttributes_selected = false;
            // deleteProgramInvocation, start, stop, resume, reset and kill are cleared, so no
            // other program-invocation choice survives next to create.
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
            this.changeAccessControl_selected = false;
        }

        /// <summary>
        /// Returns deleteProgramInvocation_selected. It is true only after
        /// selectDeleteProgramInvocation and until another select call on the same object.
        /// </summary>
        public bool isDeleteProgramInvocationSelected()
        {
            return this.deleteProgramInvocation_selected;
        }

        /// <summary>
        /// Makes deleteProgramInvocation the chosen alternative. Like its neighbours, this method
        /// changes only the value field of this alternative and the listed flags.
        /// </summary>
        public void selectDeleteProgramInvocation(DeleteProgramInvocation_Response val)
        {
            // val is assigned directly, and null is accepted and stored.
            this.deleteProgramInvocation_ = val;
            // The own flag goes up first, and the lines after it lower every flag the method names
            // except this one.
            this.deleteProgramInvocation_selected = true;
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
            // createProgramInvocation_selected is cleared, so switching from create to delete on
            // one response object leaves isCreateProgramInvocationSelected() false.
            this.createProgramInvocation_selected = false;
            // The start, stop, resume, reset and kill flags are lowered here. They are checked no
            // differently from the others, and their order has no effect.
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
            this.changeAccessControl_selected = false;
        }

        /// <summary>
        /// Reads start_selected. It is true only if the last select call on this object among those
        /// here was selectStart.
        /// </summary>
        public bool isStartSelected()
        {
            return this.start_selected;
        }

        /// <summary>
        /// Makes start the chosen alternative. After selectStop(p) then selectStart(q),
        /// isStopSelected() is false and isStartSelected() is true, while stop_ still holds p.
        /// </summary>
        public void selectStart(Start_Response val)
        {
            // Stores the argument unchecked, replacing any previous start_ value.
            this.start_ = val;
            // Only this flag ends up true. The lines below leave out start_selected, so they
            // cannot undo it.
            this.start_selected = true;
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
            // Clearing deleteProgramInvocation_selected here means a response that was prepared
            // for delete flips cleanly to start.
            this.deleteProgramInvocation_selected = false;
            // stop_selected is cleared. Stop and start share a response object only in sequence,
            // never at once.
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
            this.changeAccessControl_selected = false;
        }

        /// <summary>
        /// Returns stop_selected. Each other select method in this file clears it, so any of them
        /// called after selectStop makes this false.
        /// </summary>
        public bool isStopSelected()
        {
            return this.stop_selected;
        }

        /// <summary>
        /// Makes stop the chosen alternative. Repeated calls only replace stop_ and keep the same
        /// flags.
        /// </summary>
        public void selectStop(Stop_Response val)
        {
            // No null check is made, and a null val is stored and still marked selected by the
            // next line.
            this.stop_ = val;
            // Set before the others are cleared. The clearing list leaves out stop_selected, so
            // the order is harmless.
            this.stop_selected = true;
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
            // start_selected is cleared. selectStart(a) then selectStop(b) leaves
            // isStartSelected() false, with start_ still holding a.
            this.start_selected = false;
            // resume, reset and kill are lowered as well, which keeps exactly one
            // program-invocation flag true after this call.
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
            this.changeAccessControl_selected = false;
        }

        /// <summary>
        /// Returns resume_selected. It is true from selectResume until the next select call on the
        /// object.
        /// </summary>
        public bool isResumeSelected()
        {
            return this.resume_selected;
        }

        /// <summary>
        /// Makes resume the chosen alternative by storing val and moving the selection flags, like
        /// the other select methods in this file.
        /// </summary>
        public void selectResume(Resume_Response val)
        {
            // The argument is stored as passed, and an earlier resume_ value is overwritten.
            this.resume_ = val;
            // Raised ahead of the clearing lines, and resume_selected is absent from them.
            this.resume_selected = true;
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
            // start_selected and stop_selected are cleared, so after selectStop then selectResume,
            // isStopSelected() answers false.
            this.start_selected = false;
            this.stop_selected = false;
            // reset and kill are lowered here. The following lines clear the event, journal, file
            // and access-control flags as in the other select methods.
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
            this.changeAccessControl_selected = false;
        }

        /// <summary>
        /// Returns reset_selected. It is set only by selectReset and cleared by each other select
        /// method in this file.
        /// </summary>
        public bool isResetSelected()
        {
            return this.reset_selected;
        }

        /// <summary>
        /// Makes reset the chosen alternative. For example, selectResume(r) then selectReset(s)
        /// leaves isResumeSelected() false and isResetSelected() true.
        /// </summary>
        public void selectReset(Reset_Response val)
        {
            // val is stored directly, with no check, and it replaces any earlier reset_ value.
            this.reset_ = val;
            // Own flag first, then the clearing list, which does not contain reset_selected.
            this.reset_selected = true;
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
            // kill_selected is cleared here, and so are start, stop and resume just above. This
            // leaves reset as the single program-invocation choice.
            this.kill_selected = false;
            // The remaining lines clear the attribute, event, journal, file and access-control
            // flags. Their order carries no meaning, because each one writes a separate field.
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
            this.changeAccessControl_selected = false;
        }

        /// <summary>
        /// Reads kill_selected. Each select method in this file sets it to false, so after any of
        /// them this returns false until kill is selected again.
        /// </summary>
        public bool isKillSelected()
        {
            return this.kill_selected;
        }
}
}
