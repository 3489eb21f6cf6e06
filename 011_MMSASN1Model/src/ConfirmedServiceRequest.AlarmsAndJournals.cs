/*
 * Keeps one request alternative chosen at a time on a ConfirmedServiceRequest, covering the
 * alarm-summary, event-acknowledgement and journal alternatives, in the way an ASN.1 CHOICE holds
 * a single alternative. Each select method stores the given value in that alternative's own
 * backing field, sets that alternative's flag to true, and sets every other flag it lists to
 * false. Each is-method only reads one flag, so it reports what the latest select call chose. The
 * flags are the shared state that ties the two kinds of method together. A select call clears
 * other flags but not other value fields, so an earlier value can remain in its field after
 * another alternative is chosen.
 */
namespace MMS_ASN1_Model
{
	using org.bn.attributes;
	using org.bn.coders;
	using org.bn;


	public partial class ConfirmedServiceRequest: IASN1PreparedElement
	{
        /// <summary>
        /// Makes the event-acknowledgement request the chosen alternative. It does not check or
        /// change val and does not read any earlier state, so calling it twice in a row just
        /// replaces the stored value and leaves the flags as they were. The result depends only on
        /// the last select call made, not on the order of earlier ones.
        /// </summary>
        public void selectAcknowledgeEventNotification(AcknowledgeEventNotification_Request val)
		{
			// The value goes into its own field and no other value field is touched. A null val is
			// stored without complaint, and the flag below is still set to true.
			this.acknowledgeEventNotification_ = val;
			// Sets this alternative's flag. Nothing reads the flags while this method runs, so
			// setting this flag before clearing the others gives the same final state as setting
			// it after.
			this.acknowledgeEventNotification_selected = true;
			// From here on, every other alternative's flag is set to false. This list has to name
			// every flag but this method's own. A flag left out would keep its old value, and two
			// alternatives could then both report as selected.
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
			// The two alarm-summary flags are cleared here. Example: selectGetAlarmSummary(x)
			// followed by this method leaves isGetAlarmSummarySelected() false, but
			// getAlarmSummary_ still holds x.
			this.getAlarmSummary_selected = false;
			this.getAlarmEnrollmentSummary_selected = false;
			// The journal group is cleared in one run: read, write, initialize, report status,
			// create and delete. The journal select methods further down clear this method's flag
			// in return.
			this.readJournal_selected = false;
			this.writeJournal_selected = false;
			this.initializeJournal_selected = false;
			this.reportJournalStatus_selected = false;
			this.createJournal_selected = false;
			this.deleteJournal_selected = false;
			// The capability-list flag is cleared even though none of the select methods here take
			// a capability-list value. That way isGetCapabilityListSelected at the end of the
			// class returns false once any of these select methods has run.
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
			// This is the last flag cleared. Once the method returns, among the flags it writes
			// only acknowledgeEventNotification_selected is true.
			this.changeAccessControl_selected = false;
		}

		/// <summary>
		/// Returns only the stored flag. It never looks at getAlarmSummary_, so it returns true
		/// after selectGetAlarmSummary(null). It changes no state, so it can be called any number
		/// of times and in any order.
		/// </summary>
		public bool isGetAlarmSummarySelected()
		{
			// The flag is true only after selectGetAlarmSummary, and it becomes false when any
			// other select method that clears it runs later.
			return this.getAlarmSummary_selected;
		}

		/// <summary>
		/// Chooses the alarm-summary request. It follows the same steps as the other select methods
		/// here: store the value, set its own flag, clear the rest. Only the flag set to true and
		/// the value field differ from its neighbours.
		/// </summary>
		public void selectGetAlarmSummary(GetAlarmSummary_Request val)
		{
			// Only this value field is written. Any value stored earlier for another alternative,
			// such as a journal request, stays in its field. Callers should read a value only
			// after its is-method returns true.
			this.getAlarmSummary_ = val;
			// This flag alone marks the alarm-summary request as chosen. It is not cleared in the
			// block below, which leaves it out.
			this.getAlarmSummary_selected = true;
			// Clearing starts here and runs in the same order as in the other select methods.
			// Keeping one shared order makes it easier to see that each list leaves out only its
			// own flag.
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
			// This line clears the event-acknowledgement flag, which
			// selectAcknowledgeEventNotification sets. Example:
			// selectAcknowledgeEventNotification(a) then selectGetAlarmSummary(s) leaves
			// acknowledgeEventNotification_selected false and getAlarmSummary_selected true.
			this.acknowledgeEventNotification_selected = false;
			// The other alarm flag is cleared. Without this line, calling
			// selectGetAlarmEnrollmentSummary and then this method would leave both alarm
			// alternatives reporting true.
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
			// After this last line, among the flags this method writes only
			// getAlarmSummary_selected is true.
			this.changeAccessControl_selected = false;
		}

		/// <summary>
		/// Reports whether the alarm-enrollment-summary request is the chosen alternative. It only
		/// reads its field.
		/// </summary>
		public bool isGetAlarmEnrollmentSummarySelected()
		{
			// The result reflects the latest select call that wrote this flag. A later select of
			// any other alternative listed here turns it false.
			return this.getAlarmEnrollmentSummary_selected;
		}

		/// <summary>
		/// Chooses the alarm-enrollment-summary request, following the same store, set and clear
		/// steps as selectGetAlarmSummary. The only difference is which alarm flag is set to true
		/// and which is cleared.
		/// </summary>
		public void selectGetAlarmEnrollmentSummary(GetAlarmEnrollmentSummary_Request val)
		{
			// Stores val with no validation or copy logic of its own, so a null val is kept as it
			// is.
			this.getAlarmEnrollmentSummary_ = val;
			// After this line, isGetAlarmEnrollmentSummarySelected returns true until another
			// select method that clears this flag runs.
			this.getAlarmEnrollmentSummary_selected = true;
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
			// The event-acknowledgement flag is cleared here too. So when a caller switches from
			// acknowledging an event to this summary, the earlier choice no longer reports as
			// selected.
			this.acknowledgeEventNotification_selected = false;
			// The alarm-summary flag is cleared. Example: selectGetAlarmSummary(s) then
			// selectGetAlarmEnrollmentSummary(e) gives isGetAlarmSummarySelected() false and
			// isGetAlarmEnrollmentSummarySelected() true, while getAlarmSummary_ still holds s.
			this.getAlarmSummary_selected = false;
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
			// Once the last flag is cleared, among the flags this method writes only
			// getAlarmEnrollmentSummary_selected is true.
			this.changeAccessControl_selected = false;
		}

		/// <summary>
		/// Reports whether the read-journal request is the chosen alternative. It only reads its
		/// flag and writes no state.
		/// </summary>
		public bool isReadJournalSelected()
		{
			// This flag turns true only in selectReadJournal. Every other select method shown here
			// sets it to false.
			return this.readJournal_selected;
		}

		/// <summary>
		/// Chooses the read-journal request. Like its neighbours, it does not look at the current
		/// selection first, so it can replace any earlier choice, including another journal
		/// request.
		/// </summary>
		public void selectReadJournal(ReadJournal_Request val)
		{
			// The read-journal value is stored here. The write-journal and other journal value
			// fields are left as they are, even though their flags are cleared below.
			this.readJournal_ = val;
			// This flag is set here and left out of the clearing block, so it stays true when the
			// method returns.
			this.readJournal_selected = true;
			// The clearing block starts. It lists every flag but readJournal_selected, including
			// the alarm and acknowledgement flags that the earlier methods set.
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
			// The alarm flags are cleared before the journal group, just as in the other select
			// methods. The order of these writes does not affect the result.
			this.getAlarmEnrollmentSummary_selected = false;
			// Clearing resumes with the other journal flags. Example: selectWriteJournal(w) then
			// selectReadJournal(r) leaves isWriteJournalSelected() false and
			// isReadJournalSelected() true, while writeJournal_ still holds w.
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
			// When this last flag is cleared, among the flags this method writes only
			// readJournal_selected is true.
			this.changeAccessControl_selected = false;
		}

		/// <summary>
		/// Reports whether the write-journal request is the chosen alternative. It reads the flag
		/// only, never writeJournal_, and changes nothing.
		/// </summary>
		public bool isWriteJournalSelected()
		{
			// A freshly set value and a stale value behave the same here. Only the flag decides
			// the answer.
			return this.writeJournal_selected;
		}

		/// <summary>
		/// Chooses the write-journal request. Repeating the call with a new value replaces the
		/// stored value, and the flags end up as they were after the first call.
		/// </summary>
		public void selectWriteJournal(WriteJournal_Request val)
		{
			// Only the write-journal value field is assigned. A null val is accepted and still
			// counts as selected.
			this.writeJournal_ = val;
			// This marks the write-journal request as chosen. It is the only flag this method sets
			// to true.
			this.writeJournal_selected = true;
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
			// The read-journal flag is cleared here, so only one of the two journal data
			// alternatives reports as selected.
			this.readJournal_selected = false;
			// The rest of the journal group follows: initialize, report status, create and delete.
			// The write-journal flag is left out because it was set above.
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
			// After this final line, among the flags this method writes only writeJournal_selected
			// is true.
			this.changeAccessControl_selected = false;
		}

		/// <summary>
		/// Reports whether the initialize-journal request is the chosen alternative. It only reads
		/// its flag.
		/// </summary>
		public bool isInitializeJournalSelected()
		{
			// True only between a selectInitializeJournal call and the next select call that
			// clears this flag.
			return this.initializeJournal_selected;
		}

		/// <summary>
		/// Chooses the initialize-journal request. It runs the same store, set and clear steps as
		/// the other journal select methods.
		/// </summary>
		public void selectInitializeJournal(InitializeJournal_Request val)
		{
			// Stores the request. This method does not check what val contains.
			this.initializeJournal_ = val;
			// Sets this request's flag. The clearing block below leaves this one name out.
			this.initializeJournal_selected = true;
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
			// The read-journal and write-journal flags are cleared. Example: selectReadJournal(r)
			// then selectInitializeJournal(i) leaves isReadJournalSelected() false, but
			// readJournal_ still holds r.
			this.readJournal_selected = false;
			this.writeJournal_selected = false;
			// Clearing skips initializeJournal_selected and goes straight on to report status,
			// then create and delete.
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
			// Once this last flag is cleared, among the flags this method writes only
			// initializeJournal_selected is true.
			this.changeAccessControl_selected = false;
		}

		/// <summary>
		/// Reports whether the report-journal-status request is the chosen alternative. It only
		/// reads its flag and has no side effects.
		/// </summary>
		public bool isReportJournalStatusSelected()
		{
			// This flag is set only by selectReportJournalStatus and is cleared by each of the
			// other select methods here.
			return this.reportJournalStatus_selected;
		}

		/// <summary>
		/// Chooses the report-journal-status request. It uses the same store, set and clear
		/// pattern, so it replaces whatever alternative was chosen before.
		/// </summary>
		public void selectReportJournalStatus(ReportJournalStatus_Request val)
		{
			// Assigns the request to its own field. The other value fields keep their contents.
			this.reportJournalStatus_ = val;
			// This is the only flag this method sets to true.
			this.reportJournalStatus_selected = true;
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
			// The initialize-journal flag is cleared. The next line skips this method's own flag.
			this.initializeJournal_selected = false;
			// Clearing goes on with create and delete. reportJournalStatus_selected is left out of
			// the list so it stays true.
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
			// After this line, among the flags this method writes only
			// reportJournalStatus_selected is true.
			this.changeAccessControl_selected = false;
		}

		/// <summary>
		/// Reports whether the create-journal request is the chosen alternative. It only reads its
		/// flag.
		/// </summary>
		public bool isCreateJournalSelected()
		{
			// Returns true only after selectCreateJournal, until another select call clears the
			// flag.
			return this.createJournal_selected;
		}

		/// <summary>
		/// Chooses the create-journal request. It follows the same steps as the other select
		/// methods in this class.
		/// </summary>
		public void selectCreateJournal(CreateJournal_Request val)
		{
			// Stores val as given, including null. Callers should check isCreateJournalSelected
			// before reading the stored value.
			this.createJournal_ = val;
			// Sets this request's flag. It is left out of the clearing list below.
			this.createJournal_selected = true;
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
			// The report-status flag is cleared. The list then jumps past createJournal_selected,
			// which was set above.
			this.reportJournalStatus_selected = false;
			// The delete-journal flag is cleared. Example: selectDeleteJournal(d) then
			// selectCreateJournal(c) leaves isDeleteJournalSelected() false and
			// isCreateJournalSelected() true.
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
			// Once the last flag is cleared, among the flags this method writes only
			// createJournal_selected is true.
			this.changeAccessControl_selected = false;
		}

		/// <summary>
		/// Reports whether the delete-journal request is the chosen alternative. It reads the flag
		/// only.
		/// </summary>
		public bool isDeleteJournalSelected()
		{
			// The answer comes from the flag and not from deleteJournal_, so it is true even after
			// selectDeleteJournal(null).
			return this.deleteJournal_selected;
		}

		/// <summary>
		/// Chooses the delete-journal request, using the same steps as its neighbours.
		/// </summary>
		public void selectDeleteJournal(DeleteJournal_Request val)
		{
			// Only this value field is written. Earlier values for other alternatives remain in
			// their own fields.
			this.deleteJournal_ = val;
			// Sets this request's flag to true. The clearing list below leaves it out.
			this.deleteJournal_selected = true;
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
			// The create-journal flag is cleared, so a create request chosen earlier no longer
			// reports as selected.
			this.createJournal_selected = false;
			// Clearing continues past the journal group. From the capability-list flag onward, the
			// list is the same in every select method shown here.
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
			// After this final line, among the flags this method writes only
			// deleteJournal_selected is true.
			this.changeAccessControl_selected = false;
		}

		/// <summary>
		/// Reports whether the capability-list alternative is chosen. Each select method above sets
		/// this flag to false, so after any of them this method returns false.
		/// </summary>
		public bool isGetCapabilityListSelected()
		{
			// Returns the flag without reading any value field. Like the other is-methods, it
			// changes no state.
			return this.getCapabilityList_selected;
		}
	}
}
