/*
 * Holds one chosen request alternative out of many by pairing each alternative's payload field
 * with a boolean _selected flag. Each select method stores the given request in its own field,
 * raises its own flag and lowers the flags of all the other alternatives it lists, so a later
 * select call replaces the choice made by an earlier one. The matching is…Selected methods only
 * read a flag back, so these flags are the record of which payload is current. The flags are
 * shared by the whole partial class, and a select call here also overrides a choice made through a
 * select method defined in another part of it. Only flags are reset: payload fields of
 * alternatives that lose the selection keep whatever object they last held.
 */
using MMS_ASN1_Model;
using org.bn.attributes;
using org.bn.coders;
namespace MMS_ASN1_Model
{
	public partial class ConfirmedServiceRequest : IASN1PreparedElement
	{
		/// <summary>
		/// Makes the kill alternative the current choice. The argument is stored exactly as passed,
		/// with no null check, so selectKill(null) still ends with kill_selected true and kill_
		/// null. The method returns nothing and throws nothing of its own. A caller that must tell
		/// a real request from an empty one has to check the payload itself, not just the flag.
		/// </summary>
		public void selectKill(Kill_Request val)
		{
			// The payload is written before any flag changes. Plain field assignments cannot fail
			// part way, so no caller ever sees the kill flag raised next to a payload left from an
			// earlier call.
			kill_ = val;
			// The chosen flag is raised here, ahead of the clearing block. This order only works
			// because kill_selected never appears among the assignments below.
			kill_selected = true;
			// Lowers each rival flag in turn, starting with status and ending with
			// changeAccessControl. If kill_selected were added to this block after the line above,
			// the call would end with no alternative marked as current. If an alternative were
			// left out of it, two flags could be true after the call.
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
		/// Returns only the stored flag and never inspects getProgramInvocationAttributes_. A true
		/// result can come with a null payload if null was passed to the select method. A false
		/// result does not mean the field is empty, because a later select call lowers this flag
		/// but leaves the old request object in place.
		/// </summary>
		public bool isGetProgramInvocationAttributesSelected()
		{
			return getProgramInvocationAttributes_selected;
		}

		/// <summary>
		/// Switches the choice to the program-invocation-attributes request. Trace: after
		/// selectKill(k) and then this call with g, getProgramInvocationAttributes_selected is
		/// true, kill_selected is false, kill_ still refers to k, and
		/// getProgramInvocationAttributes_ refers to g.
		/// </summary>
		public void selectGetProgramInvocationAttributes(GetProgramInvocationAttributes_Request val)
		{
			// Stores the reference as given. The caller's object is shared, so changes the caller
			// makes to it afterwards are visible through this field.
			getProgramInvocationAttributes_ = val;
			getProgramInvocationAttributes_selected = true;
			// The clearing list mirrors the one in selectKill. The only difference is that
			// kill_selected is lowered here, and this method's own flag is the one left out.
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
			// Final rival flag in the list. Any alternative added to the class needs a matching
			// false assignment in this method and in every other select method, or the
			// one-flag-at-a-time rule breaks.
			changeAccessControl_selected = false;
		}

		/// <summary>
		/// Reads back the obtain-file flag. It is true only if selectObtainFile was the most recent
		/// select call to touch this flag, or if some other code in the class sets it directly.
		/// </summary>
		public bool isObtainFileSelected()
		{
			return obtainFile_selected;
		}

		/// <summary>
		/// Selects the obtain-file request and deselects the rest. Calling it twice in a row is
		/// harmless: the second call replaces obtainFile_ with the new argument, and every flag
		/// ends in the same state as after the first call.
		/// </summary>
		public void selectObtainFile(ObtainFile_Request val)
		{
			// Overwrites any earlier obtain-file request without a check. The old object is simply
			// dropped from this field.
			obtainFile_ = val;
			// Raising the flag after the payload is stored means the selection and its data change
			// together within this single call.
			obtainFile_selected = true;
			// Lowers each rival flag. The block runs on every call, even when obtain-file was
			// already selected, so it does not depend on what was chosen before.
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
			// The flag of the alternative selected just above in this file is lowered here too.
			// Switching from program-invocation attributes to obtain-file therefore leaves only
			// obtainFile_selected true.
			getProgramInvocationAttributes_selected = false;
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
		/// Reports whether define-event-condition is the current alternative. The payload field is
		/// not consulted, so callers reading defineEventCondition_ should check this first and then
		/// handle a possible null.
		/// </summary>
		public bool isDefineEventConditionSelected()
		{
			return defineEventCondition_selected;
		}

		/// <summary>
		/// Makes define-event-condition the single raised flag among those listed. The request
		/// object passes through untouched: no copy, validation or encoding happens in this method.
		/// </summary>
		public void selectDefineEventCondition(DefineEventCondition_Request val)
		{
			// Stores the request reference. A previous define-event-condition request held here is
			// discarded.
			defineEventCondition_ = val;
			// Raised before the clearing block, which is correct only because
			// defineEventCondition_selected is absent from that block.
			defineEventCondition_selected = true;
			// Clears all rivals, including the obtain-file, kill and program-invocation flags set
			// by the methods above. The sequence selectObtainFile then selectDefineEventCondition
			// leaves only this flag true.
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
			deleteEventCondition_selected = false;
			getEventConditionAttributes_selected = false;
			reportEventConditionStatus_selected = false;
			alterEventConditionMonitoring_selected = false;
			triggerEvent_selected = false;
			defineEventAction_selected = false;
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
		/// Returns the delete-event-condition flag as stored. No other state is checked or changed.
		/// </summary>
		public bool isDeleteEventConditionSelected()
		{
			return deleteEventCondition_selected;
		}

		/// <summary>
		/// Selects the delete-event-condition request. Like the other select methods it has no
		/// return value and no failure path, so a null argument is recorded as a selected but empty
		/// alternative.
		/// </summary>
		public void selectDeleteEventCondition(DeleteEventCondition_Request val)
		{
			// The argument replaces whatever deleteEventCondition_ held before, even while another
			// alternative is selected.
			deleteEventCondition_ = val;
			deleteEventCondition_selected = true;
			// The rival list here includes defineEventCondition_selected and leaves out only this
			// method's own flag, so define and delete of an event condition cannot both be marked
			// current.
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
			getEventConditionAttributes_selected = false;
			reportEventConditionStatus_selected = false;
			alterEventConditionMonitoring_selected = false;
			triggerEvent_selected = false;
			defineEventAction_selected = false;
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
		/// Reads the get-event-condition-attributes flag and nothing else. A stale object may still
		/// sit in getEventConditionAttributes_ while this returns false.
		/// </summary>
		public bool isGetEventConditionAttributesSelected()
		{
			return getEventConditionAttributes_selected;
		}

		/// <summary>
		/// Switches the choice to get-event-condition-attributes. Trace:
		/// selectDeleteEventCondition(d) followed by this call with a leaves
		/// deleteEventCondition_selected false and this flag true, while deleteEventCondition_
		/// still points to d.
		/// </summary>
		public void selectGetEventConditionAttributes(GetEventConditionAttributes_Request val)
		{
			// The reference is kept, not cloned, so the caller and this object share the same
			// request instance from here on.
			getEventConditionAttributes_ = val;
			getEventConditionAttributes_selected = true;
			// The rival list differs from its neighbours only by leaving out
			// getEventConditionAttributes_selected. The line above stays the only one that sets a
			// flag to true.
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
			reportEventConditionStatus_selected = false;
			alterEventConditionMonitoring_selected = false;
			triggerEvent_selected = false;
			defineEventAction_selected = false;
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
		/// Returns the report-event-condition-status flag. It is false on any instance where none
		/// of the select methods has yet raised it, unless code elsewhere in the class sets it.
		/// </summary>
		public bool isReportEventConditionStatusSelected()
		{
			return reportEventConditionStatus_selected;
		}

		/// <summary>
		/// Makes report-event-condition-status the current alternative. The same three steps run as
		/// in every select method here: store the payload, raise this flag, lower the others.
		/// </summary>
		public void selectReportEventConditionStatus(ReportEventConditionStatus_Request val)
		{
			// Assigns the payload before the flag, in keeping with the other select methods. The
			// order has no effect on the outcome, since nothing runs between the two lines.
			reportEventConditionStatus_ = val;
			reportEventConditionStatus_selected = true;
			// Lowers every rival flag, including getEventConditionAttributes_selected just above
			// it in the file. A choice made through the previous method is therefore undone by
			// this call.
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
			alterEventConditionMonitoring_selected = false;
			triggerEvent_selected = false;
			defineEventAction_selected = false;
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
		/// Returns the alter-event-condition-monitoring flag only. The payload may be null if null
		/// was passed when selecting.
		/// </summary>
		public bool isAlterEventConditionMonitoringSelected()
		{
			return alterEventConditionMonitoring_selected;
		}

		/// <summary>
		/// Selects the alter-event-condition-monitoring request. The call overrides any earlier
		/// selection without telling the caller what was chosen before, so a caller that needs the
		/// previous choice must query the is-methods first.
		/// </summary>
		public void selectAlterEventConditionMonitoring(AlterEventConditionMonitoring_Request val)
		{
			// Stores the new request, replacing any earlier one in this field.
			alterEventConditionMonitoring_ = val;
			alterEventConditionMonitoring_selected = true;
			// The block lowers reportEventConditionStatus_selected along with the rest. Only this
			// method's own flag is missing from the list, so the call leaves exactly one listed
			// flag true.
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
			triggerEvent_selected = false;
			defineEventAction_selected = false;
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
		/// Reads back the trigger-event flag. This method does not change any state.
		/// </summary>
		public bool isTriggerEventSelected()
		{
			return triggerEvent_selected;
		}

		/// <summary>
		/// Makes trigger-event the current alternative. Example: after
		/// selectAlterEventConditionMonitoring(m) and then this call with t,
		/// alterEventConditionMonitoring_selected is false and triggerEvent_selected is true. Both
		/// m and t remain stored in their fields.
		/// </summary>
		public void selectTriggerEvent(TriggerEvent_Request val)
		{
			// The caller's reference is stored unchanged, with no null check.
			triggerEvent_ = val;
			triggerEvent_selected = true;
			// Clears all rival flags. A new alternative added to the class needs its flag in this
			// list and in the other lists, or it could stay true alongside trigger-event.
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
			defineEventAction_selected = false;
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
		/// Returns the define-event-action flag, which each select method in this file sets to
		/// false. The flag is true only if it was raised elsewhere in the class and no select call
		/// here has run since.
		/// </summary>
		public bool isDefineEventActionSelected()
		{
			return defineEventAction_selected;
		}
	}
}
